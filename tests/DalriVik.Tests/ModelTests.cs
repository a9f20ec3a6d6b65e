/*
 * Unit tests of model and view-model logic that need neither the backend nor the phone: occurrence
 * date formatting, the choice of localized content, the filter's date bounds and gallery stepping.
 * Some tests set static state (App fields, AppResources.Culture) that the rest of the run shares,
 * which is why the assembly runs its tests one at a time.
 */
using System.Globalization;
using DalriVik.Models;
using DalriVik.ViewModels;
using Xunit;

namespace DalriVik.Tests
{
    public class ModelTests
    {
        [Fact]
        public void OccurrenceFormatsDateAndTimesWithAndWithoutEnd()
        {
            var occurrence = new EventOccurrence { date = "2027-07-02", time_start = "18:30:00", time_end = "23:00:00" };
            Assert.Equal("02/07/2027 - 18:30", occurrence.date_time);
            Assert.Equal("23:00", occurrence.timeEnd);
            // An empty time_end, not only a null one, makes timeEnd null.
            occurrence.time_end = "";
            Assert.Null(occurrence.timeEnd);
            // first_occurrence gives the date_time text of the first occurrence in the list.
            Assert.Equal("02/07/2027 - 18:30", new Event { occurrences = new List<EventOccurrence> { occurrence } }.first_occurrence);
        }

        [Fact]
        public void ContentFollowsTheCultureThenTheFirstThenTheName()
        {
            var italian = new Content { title = "Chiesa", language = new Language { code = "it" } };
            var english = new Content { title = "Church", language = new Language { code = "en" } };
            var model = new BaseModel { name = "Piedigrotta", contents = new List<Content> { italian, english } };

            // With culture en the content whose language code is en is picked.
            AppResources.Culture = new CultureInfo("en");
            Assert.Same(english, model.content);
            // No content is in French, so the first one in the list, the Italian, is used.
            AppResources.Culture = new CultureInfo("fr");
            Assert.Same(italian, model.content);
            // With no contents at all, a content is built from the model's name, with NOTITLE as
            // its description.
            model.contents.Clear();
            Assert.Equal("Piedigrotta", model.content.title);
            Assert.Equal(AppResources.NOTITLE, model.content.description);
        }

        [Fact]
        public void FilterKeepsTheEndDateFromTheStartOn()
        {
            App.organizations = new List<Organization>();
            App.AppDateStart = App.AppDateEnd = new DateTime(2027, 1, 10);
            var filter = new FilterViewModel("event");

            // A start later than the current end moves the end up to that day and raises
            // minimumDateTo to match.
            filter.setDate(new DateTime(2027, 3, 1));
            Assert.Equal(new DateTime(2027, 3, 1), filter.dateTo);
            Assert.Equal(new DateTime(2027, 3, 1), filter.minimumDateTo);

            filter.dateTo = new DateTime(2027, 5, 1);
            // A new start that is still before the chosen end leaves that end as it was.
            filter.setDate(new DateTime(2027, 4, 1));
            Assert.Equal(new DateTime(2027, 5, 1), filter.dateTo);
        }

        [Fact]
        public void GalleryStepsWithinItsImages()
        {
            var gallery = new ImageGalleryViewModel(new List<FileReaource> { new FileReaource { path = "a" }, new FileReaource { path = "b" } });
            // false steps back and stops at index 0; true steps forward and stops at the last
            // image, index 1 for these two.
            gallery.PanPositionChangedCommand.Execute(false);
            Assert.Equal(0, gallery.CurrentIndex);
            gallery.PanPositionChangedCommand.Execute(true);
            gallery.PanPositionChangedCommand.Execute(true);
            Assert.Equal(1, gallery.CurrentIndex);
        }
    }
}
