/*
 * Callback type that takes no arguments and returns nothing.
 */
namespace Wired_In {
    public delegate void CancelDelegate();
}
