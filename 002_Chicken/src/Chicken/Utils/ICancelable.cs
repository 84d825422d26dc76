/*
 * Contract for operations that can be stopped by calling Cancel.
 */
namespace Chicken.Utils
{
    public interface ICancelable
    {
        void Cancel();
    }
}
