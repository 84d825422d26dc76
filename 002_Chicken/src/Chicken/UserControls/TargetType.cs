/*
 * What something targets: the camera or a control.
 */
namespace Chicken.UserControls
{
    public enum TargetType
    {
        Camera,Control
    }
}
