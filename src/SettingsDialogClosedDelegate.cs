/*
 * Callback type receiving a refresh-shortcuts flag and a list of sign buttons.
 */
using System.Collections.Generic;
using Wired_In.model;

namespace Wired_In {
    public delegate void SettingsDialogClosedDelegate(bool refreshShortcuts, List<SignButton> buttons);
}
