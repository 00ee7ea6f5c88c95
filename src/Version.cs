namespace Telveren
{
    /// <summary>
    /// Version of the calling program, shown in the footer of the forms.
    /// </summary>
    public class Version
    {
        public string Number { get; private set; }
        public int Build { get; private set; }

        public Version(string number, int build)
        {
            Number = number;
            Build = build;
        }

        public override string ToString()
        {
            return Number + "." + Build;
        }
    }
}
