namespace BelveRio.Exceptions
{
    /// <summary>
    /// An error of the program, with the source file that raised it (the number callers pass is not kept).
    /// </summary>
    public class TLanravanException : Exception
    {
        public TLanravanException(string pmMessage, int pmNumber, string pmSource) : base(pmMessage)
        {
            Source = pmSource;
        }
    }
}
