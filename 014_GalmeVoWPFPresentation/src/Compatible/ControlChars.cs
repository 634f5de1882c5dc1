/*
 * Named control-character constants; NewLine is fixed to carriage return plus line feed, identical
 * to CrLf, on every platform.
 */
namespace GalmeVo.WPF.Presentation.Compatible
{
    public sealed class ControlChars
    {
        public const char Back = '\b';
        public const char Cr = '\r';
        public const string CrLf = "\r\n";
        public const char FormFeed = '\f';
        public const char Lf = '\n';
        public const string NewLine = "\r\n";
        public const char NullChar = '\0';
        public const char Quote = '"';
        public const char Tab = '\t';
        public const char VerticalTab = '\v';
    }
}
