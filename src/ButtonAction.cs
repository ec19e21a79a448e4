/*
 * Callback type taking a sender, a sign button and an integer action code.
 */
using Wired_In.model;

namespace Wired_In {
    public delegate void ButtonAction(object sender, SignButton button, int action);
}
