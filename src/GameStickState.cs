/*
 * Turns one raw joystick reading into axes in -1000..1000 and 32 button flags, and records whether
 * anything differs from the previous reading.
 */
namespace ZALVETIA.Rescue
{
    /// <summary>A gamepad's buttons and axes (-1000..1000), and whether they changed at the last Update.</summary>
    public class GameStickState
    {
        public bool bChanged, bAxsChanged;
        public bool[] bButtons = new bool[32];
        public int x, y, rx, ry;

        internal void Set(int X, int Y, int R, int U, int buttons)
        {
            // R feeds ry and U feeds rx.
            int nx = Axis(X), ny = Axis(Y), nrx = Axis(U), nry = Axis(R);
            bAxsChanged = nx != x || ny != y || nrx != rx || nry != ry;
            bChanged = bAxsChanged;
            for (int i = 0; i < 32; i++)
            {
                bool down = (buttons & (1 << i)) != 0;
                bChanged |= down != bButtons[i];
                bButtons[i] = down;
            }
            x = nx; y = ny; rx = nrx; ry = nry;
        }

        static int Axis(int pos)
        {
            // Raw 0 gives -1000, 32767 gives 0, and 65535 gives 32768000/32767, which is 1000
            // after integer division.
            return (pos - 32767) * 1000 / 32767;
        }
    }
}
