/*
 * Contract notified by name when values activate or deactivate, and which can be cleared.
 */
namespace Chicken
{
    public interface IValueStack
    {
        void Clear();
        void OnActivated(string name);
        void OnDeactivated(string name);
    }
}
