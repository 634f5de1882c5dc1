namespace CalvoVia.MetaInfos
{
    /// <summary>
    /// None is 0 explicitly; SSL is 1, STARTTLS 2 and Auto 3.
    /// </summary>
    public enum EStarSmtpMode { None = 0, SSL, STARTTLS, Auto, NoSecurity = 4, clear = 5 }
}
