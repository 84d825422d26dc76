/*
 * Sign-in progress and outcome: none, signing in, local, live, or error.
 */
namespace Chicken
{
    public enum SigninStatus
    {
        None = 0,SigningIn,Local,Live,Error
    }
}
