/*
 * Callback type receiving a single sign button.
 */
using Wired_In.model;

namespace Wired_In.services {
    public delegate void ButtonHotKeyDelegate(SignButton button);
}
