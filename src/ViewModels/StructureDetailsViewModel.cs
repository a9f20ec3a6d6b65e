/*
 * Shows one structure fetched from the server by id. It exposes the structure's title,
 * description, images, child structures, owning attraction, category colour, cover image and
 * optional audio guide as bindable properties, with audio handled by the inherited player
 * properties. For a structure with no children, it also works out the previous and next sibling
 * ids for navigation. Siblings are taken from the parent's children, or from the attraction's
 * structure list when there is no parent. The constructor starts the async load and returns at
 * once, so every property stays at its default until the download completes. Two commands share
 * the structure as text and report a missing type in an alert.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using DalriVik.Models;
using DalriVik.Utils;
using DalriVik.Views;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace DalriVik.ViewModels
{
    public class StructureDetailsViewModel : AudioPlayerViewModel
    {
        BasePage page;
        string type;
        int id;

        private string _name;
        private string _colorCategory;
        private string _title;
        private string _description;
        private string _date;
        private int _currentIndex;
        private string _cover;
        private bool _haschildren;
        private bool _notHasChildren;
        private bool _hastextualcontent;
        private List<FileReaource> _images;
        private List<Structure> _structures;
        private Attraction _mainattraction;
        private bool _hasPrev;
        private double _prevFrameOpacity;
        private double _nextFrameOpacity;
        private bool _hasNext;
        private int _idPrev;
        private int _idNext;
        private GridLength _heightBottomButton;
        /// <summary>
        /// Set by the load. Until the load finishes it is null, and the share command reads its
        /// name.
        /// </summary>
        public Structure structure;

        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
                OnPropertyChanged("Name");
            }
        }
        public string ColorCategory
        {
            get
            {
                return _colorCategory;
            }
            set
            {
                _colorCategory = value;
                OnPropertyChanged("ColorCategory");
            }
        }

        public string Title
        {
            get
            {
                return _title;
            }
            set
            {
                _title = value;
                OnPropertyChanged("Title");
            }
        }

        public string Description
        {
            get
            {
                return _description;
            }
            set
            {
                _description = value;
                OnPropertyChanged("Description");
            }
        }

        public string Date
        {
            get
            {
                return _date;
            }
            set
            {
                _date = value;
                OnPropertyChanged("Date");
            }
        }

        public int CurrentIndex
        {
            get
            {
                return _currentIndex;
            }
            set
            {
                _currentIndex = value;
                OnPropertyChanged("CurrentIndex");
            }
        }

        public string Cover
        {
            get
            {
                return _cover;
            }
            set
            {
                _cover = value;
                OnPropertyChanged("Cover");
            }
        }

        /// <summary>
        /// Setting HasChildren also sets NotHasChildren to the opposite value, so the two flags
        /// stay inverse without being assigned separately.
        /// </summary>
        public bool HasChildren
        {
            get
            {
                return _haschildren;
            }
            set
            {
                _haschildren = value;
                NotHasChildren = !value;
                OnPropertyChanged("HasChildren");
            }
        }
        
        public bool NotHasChildren
        {
            get
            {
                return _notHasChildren;
            }
            set
            {
                _notHasChildren = value;
                OnPropertyChanged("NotHasChildren");
            }
        }
        public bool HasTextualContent
        {
            get
            {
                return _hastextualcontent;
            }
            set
            {
                _hastextualcontent = value;
                OnPropertyChanged("HasTextualContent");
            }
        }

        public List<FileReaource> Images
        {
            get
            {
                return _images;
            }
            set
            {
                _images = value;
                OnPropertyChanged("Images");
            }
        }

        public List<Structure> Structures
        {
            get
            {
                return _structures;
            }
            set
            {
                _structures = value;
                OnPropertyChanged("Structures");
            }
        }

        public Attraction MainAttraction
        {
            get
            {
                return _mainattraction;
            }
            set
            {
                _mainattraction = value;
                OnPropertyChanged("MainAttraction");
            }
        }

        public bool HasPrev
        {
            get
            {
                return _hasPrev;
            }
            set
            {
                _hasPrev = value;
                OnPropertyChanged("HasPrev");
            }
        }

        /// <summary>
        /// Opacity of the previous-item frame: 1 when a previous sibling exists, 0.5 on the first
        /// sibling, and 0 when the structure has children and navigation is hidden.
        /// </summary>
        public double PrevFrameOpacity
        {
            get
            {
                return _prevFrameOpacity;
            }
            set
            {
                _prevFrameOpacity = value;
                OnPropertyChanged("PrevFrameOpacity");
            }
        }

        public double NextFrameOpacity
        {
            get
            {
                return _nextFrameOpacity;
            }
            set
            {
                _nextFrameOpacity = value;
                OnPropertyChanged("NextFrameOpacity");
            }
        }

        public bool HasNext
        {
            get
            {
                return _hasNext;
            }
            set
            {
                _hasNext = value;
                OnPropertyChanged("HasNext");
            }
        }

        public int IdPrev
        {
            get
            {
                return _idPrev;
            }
            set
            {
                _idPrev = value;
                OnPropertyChanged("IdPrev");
            }
        }

        public int IdNext
        {
            get
            {
                return _idNext;
            }
            set
            {
                _idNext = value;
                OnPropertyChanged("IdNext");
            }
        }

        /// <summary>
        /// Height of the bottom navigation row: a star share of 0.1 for leaf structures, and 0
        /// absolute (hidden) for structures with children.
        /// </summary>
        public GridLength HeightBottomButton
        {
            get
            {
                return _heightBottomButton;
            }
            set
            {
                _heightBottomButton = value;
                OnPropertyChanged("HeightBottomButton");
            }
        }

        /// <summary>
        /// An expression-bodied property, so each read creates a new Command. The shared text and
        /// title use structure.name, not the content title shown as Name.
        /// </summary>
        public ICommand PerformOpenShare => new Command( async () => {
            string url = "";

            try{

                url = StaticParameters.SHARE_URL;

                var request = new ShareTextRequest
                {
                        Uri = url,
                        Text = "Scopri "+structure.name+" - Scarica l'app #VisitIxdatix e ottieni tutte le informazioni.",
                        Title = structure.name
                };

                    await Share.RequestAsync(request);
            }
            catch(Exception ex){

                 await page.DisplayAlert("Errore", ex.Message, "ok");
            }
        
        });

        /// <summary>
        /// Shows the loading box and fails with "Type not available" when the type field is null or
        /// empty. The catch hides the box again and shows the exception message.
        /// </summary>
        public ICommand PerformOpenDetail => new Command(async () =>
        {
            try
            {
                page.boxLoading.IsVisible = true;
                if(String.IsNullOrEmpty(type)){
                    throw new Exception("Type not available");
                }
                page.boxLoading.IsVisible = false;
            }
            catch (Exception e)
            {
                page.boxLoading.IsVisible = false;
                await page.DisplayAlert("Errore", e.Message, "ok");
            }
        });

        /// <summary>
        /// Stores the id and page before starting the load, because loadStructureFromRemote reads
        /// both. Since the load is async void, the constructor does not wait for it.
        /// </summary>
        public StructureDetailsViewModel(int id, BasePage p)
        {
            this.id = id;
            page = p;
            loadStructureFromRemote();
        }

        public async void loadStructureFromRemote()
        {
            try
            {
                page.boxLoading.IsVisible = true;
                structure = await new ClientHttp<Structure>().getSingleResult("/api/v1/structure/" + id);
                if (structure == null)
                {
                    throw new Exception("Struttura non valida");
                }
                // Name defaults to the structure's own name and is overridden by the content title
                // when one exists.
                Name = structure.name;

                // HasTextualContent, Title and Description are set only when content with a title
                // is present. Otherwise they keep their earlier values, which are false and null
                // on a fresh instance.
                if (structure.content != null && structure.content.title != null)
                {
                    Name = structure.content.title;
                    // Description text that is null, equal to AppResources.NOTITLE or empty counts as
                    // no text.
                    if (structure.content.description == null || structure.content.description.Equals(AppResources.NOTITLE) || structure.content.description.Equals(""))
                    {
                        HasTextualContent = false;
                    }
                    else
                    {
                        HasTextualContent = true;
                    }
                    Title = structure.content.title;
                    Description = structure.content.description;
                }
                Images = structure.images;
                Structures = structure.children;
                // HasChildren is computed here from the child list, and then set again in the
                // navigation branch below, where both paths give the same result.
                HasChildren = Structures != null && Structures.Count > 0;
                MainAttraction = structure.attraction;
                ColorCategory = structure.type.color;

                // The audio guide path goes into the inherited Url, and HasAudio is raised only
                // when a guide exists. Without one, both are left unchanged.
                if (structure.content != null && structure.content.audio_guide != null)
                {
                    Url = structure.content.audio_guide.path;
                    HasAudio = true;
                }
                // The cover falls back first to the icon and then to the bundled "no_image.png".
                // The cover wins whenever both the cover and the icon are present.
                if (structure.cover != null)
                {
                    Cover = structure.cover.path;
                }
                else if (structure.icon != null)
                {
                    Cover = structure.icon.path;
                }
                else
                {
                    Cover = "no_image.png";
                }

                // Prev/next navigation applies only to leaf structures. A structure with children
                // hides both buttons in the else branch.
                if (structure.children == null || structure.children.Count==0)
                {
                        HeightBottomButton = new GridLength(0.1, GridUnitType.Star);
                        HasChildren = false;
                    if (structure.parent != null)
                    {
                        // Finds this structure among its parent's children by id. With sibling ids
                        // [10, 20, 30] and id 20, i is 1, so IdPrev is 10 and IdNext is 30, both
                        // with opacity 1. With id 10, IdPrev is -1, HasPrev is false and the
                        // previous frame is dimmed to 0.5. If the id is not in the list, the
                        // navigation properties keep their previous values.
                        for (int i = 0; i < structure.parent.children.Count; i++)
                        {
                            if (structure.parent.children[i].id == id)
                            {
                                if (i == 0)
                                {
                                    IdPrev = -1;
                                    HasPrev = false;
                                    PrevFrameOpacity = 0.5;
                                }
                                else
                                {
                                    IdPrev = structure.parent.children[i - 1].id;
                                    HasPrev = true;
                                    PrevFrameOpacity = 1;
                                }
                                if (i == structure.parent.children.Count - 1)
                                {
                                    IdNext = -1;
                                    HasNext = false;
                                    NextFrameOpacity = 0.5;
                                }
                                else
                                {
                                    IdNext = structure.parent.children[i + 1].id;
                                    HasNext = true;
                                    NextFrameOpacity = 1;
                                }
                            }
                        }
                    }
                    else
                    {
                        // With no parent, the siblings are the attraction's top-level structures,
                        // and the same first/last rules as above apply, with -1 marking a missing
                        // neighbour.
                        for (int i = 0; i < MainAttraction.structures.Count; i++)
                        {
                            if (MainAttraction.structures[i].id == id)
                            {
                                if (i == 0)
                                {
                                    IdPrev = -1;
                                    HasPrev = false;
                                    PrevFrameOpacity = 0.5;
                                }
                                else
                                {
                                    IdPrev = MainAttraction.structures[i - 1].id;
                                    HasPrev = true;
                                    PrevFrameOpacity = 1;
                                }
                                if (i == MainAttraction.structures.Count - 1)
                                {
                                    IdNext = -1;
                                    HasNext = false;
                                    NextFrameOpacity = 0.5;
                                }
                                else
                                {
                                    IdNext = MainAttraction.structures[i + 1].id;
                                    HasNext = true;
                                    NextFrameOpacity = 1;
                                }
                            }
                        }
                    }
                }
                else
                {
                    HasChildren = true;
                    HasNext = false;
                    HasPrev = false;
                    NextFrameOpacity = 0;
                    PrevFrameOpacity = 0;

                    HeightBottomButton = new GridLength(0, GridUnitType.Absolute);
                }
                page.boxLoading.IsVisible = false;
            }
            catch (Exception e)
            {
                // Any failure, including the "Struttura non valida" thrown for a null result,
                // hides the loading box and shows the exception message.
                page.boxLoading.IsVisible = false;
                await page.DisplayAlert("Errore", e.Message, "ok");
            }
        }

    }
}
