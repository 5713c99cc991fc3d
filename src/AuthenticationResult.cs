/// <summary>
/// Carries two settings back to a caller: how passwords are to be handled, and whether
/// authentication is needed on every call, each held as a plain get/set property over a private
/// field.
/// </summary>
public class AuthenticationResult
{
    private PasswordType oPasswordHandlingField;

    private bool bAuthenticationOnEveryCallField;
    
    public PasswordType PasswordHandling
    {
        get
        {
            return oPasswordHandlingField;
        }
        set
        {
            oPasswordHandlingField = value;
        }
    }

    public bool AuthenticationOnEveryCall
    {
        get
        {
            return bAuthenticationOnEveryCallField;
        }
        set
        {
            bAuthenticationOnEveryCallField = value;
        }
    }
}
