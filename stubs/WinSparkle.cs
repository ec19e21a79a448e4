// Stand-in for WinSparkle, the outside native update library that App and the tray call. No
// registry serves it and there is no update feed to ask, so it checks for nothing.
namespace Wired_In.services
{
    /// <summary>
    /// The updater, started before the main window and cleaned up on Exit.
    /// </summary>
    public class WinSparkle
    {
        public static WinSparkle Instance { get; } = new WinSparkle();

        public void init()
        {
        }

        public void cleanup()
        {
        }
    }
}
