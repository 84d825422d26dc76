/*
 * Declares a callback signature that receives one Box2D physics Contact.
 */
using Box2D.XNA;

namespace Chicken
{
    public delegate void ContactEventHandler(Contact c);
}
