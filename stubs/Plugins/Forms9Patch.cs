// Stand-in for the Forms9Patch package, which no registry here serves: a Xamarin.Forms label with
// its line count and fitting mode.
namespace Forms9Patch
{
    public enum AutoFit { None, Width, Lines }

    public class Label : Xamarin.Forms.Label
    {
        public int Lines
        {
            get => MaxLines;
            set => MaxLines = value;
        }

        public AutoFit AutoFit { get; set; }
    }
}
