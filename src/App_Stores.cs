/// <summary>
/// The store the build is made for. IOS is 0, so an unset field reads IOS.
/// </summary>
public enum App_Stores
{
    IOS,
    Google,
    Amazon
}
