/// <summary>
/// Global-namespace enums for dialog results, button counts, image kinds and sizes, and message-box
/// buttons, default buttons and icons.
/// </summary>
public enum FastQuestionResult
{
    none = 0,
    button1 = 1,
    button2 = 2,
    button3 = 3,
    windowsShutdown = 4,
    timeout = 5
}

public enum IloscPrzyciskow
{
    /// <summary>
    /// Values start at zero, so the one-button member has value 0.
    /// </summary>
    jeden = 0,
    dwa = 1,
    trzy = 2
}

public enum ImageSize
{
    Big = 0,
    Medium = 1,
    Small = 2,
    none = 3
}

public enum ImageType
{
    Delete = 0,
    Error = 1,
    Warning = 2,
    Question = 3,
    Informaction = 4,
    Restricted = 5,
    Stop = 6,
    Check = 7,
    Refresh = 8,
    VALDATIA = 9,
    Database = 10,
    none = 11
}

public enum MessageBoxButtons
{
    /// <summary>
    /// None is -1, so a zero value converts to OK, not None.
    /// </summary>
    None = -1,
    OK = 0,
    OKCancel = 1,
    AbortRetryIgnore = 2,
    YesNoCancel = 3,
    YesNo = 4,
    RetryCancel = 5,
    Custom = 6
}

public enum MessageBoxDefaultButton
{
    None = -1,
    Button1 = 0,
    /// <summary>
    /// Default-button values step by 256; None is -1.
    /// </summary>
    Button2 = 256,
    Button3 = 512
}

public enum MessageBoxIcon
{
    None = 0,
    /// <summary>
    /// Hand, Error and Stop share the 1600 group but are distinct values, so they compare unequal.
    /// </summary>
    Hand = 1600,
    Error = 1601,
    Stop = 1602,
    Question = 3200,
    Exclamation = 4800,
    Warning = 4801,
    Information = 6400,
    Asterisk = 6401
}
