/*
 * Converts keyboard input to characters. The static ToChar maps the top-row and numeric-keypad
 * digit keys of a key event to '0'–'9', and the instance ToChar maps the stored Key letter to its
 * lower-case character. Both return NOT_A_DIGIT, '_', for any key they do not handle.
 */
using System.Windows.Forms;

namespace _lanbeTo
{
    public class KeyState
    {
        public enum Key { a, b, c, d, e, f, g, h, i, j, k, l, m, n, o, p, q, r, s, t, u, v, w, x, y, z,D1,D2,D3,D4,D5,D6,D7,D8,D9,D10,Comma,Minus,F11,ESC };
        public enum Modifiers { Ctrl, Alt, Shift };

        /// <summary>
        /// Sentinel returned by both conversions for any key without a mapping, so callers can
        /// compare results against it.
        /// </summary>
        public const char NOT_A_DIGIT = '_';

        public static char ToChar( KeyEventArgs pCode)
        {
            // The top-row codes Keys.D0 to Keys.D9 have the same values as the characters '0' to
            // '9', so a cast is enough; the keypad codes do not, so each one is mapped by hand.
            // Only KeyCode is read, so Ctrl, Alt and Shift do not change the result.
            switch (pCode.KeyCode)
            {
                case Keys.D1:
                case Keys.D0:
                case Keys.D2:
                case Keys.D3:    
                case Keys.D4:
                case Keys.D5:
                case Keys.D6:
                case Keys.D7:
                case Keys.D8:
                case Keys.D9:
                    return (char)(int)pCode.KeyCode;
                case Keys.NumPad0:
                    return '0';
                case Keys.NumPad1:
                    return '1';
                case Keys.NumPad2:
                    return '2';
                case Keys.NumPad3:
                    return '3';
                case Keys.NumPad4:
                    return '4';
                case Keys.NumPad5:
                    return '5';
                case Keys.NumPad6:
                    return '6';
                case Keys.NumPad7:
                    return '7';
                case Keys.NumPad8:
                    return '8';
                case Keys.NumPad9:
                    return '9';
            }
                
            return NOT_A_DIGIT;
        }

        public char ToChar()
        {
            // Only the 26 letters have a case here; the digit, comma, minus, F11 and ESC members
            // fall through to the sentinel.
            switch (mKey)
            {
                case Key.a: return ('a');
                case Key.b: return ('b');
                case Key.c: return ('c');
                case Key.d: return ('d');
                case Key.e: return ('e');
                case Key.f: return ('f');
                case Key.g: return ('g');
                case Key.h: return ('h');
                case Key.i: return ('i');
                case Key.j: return ('j');
                case Key.k: return ('k');
                case Key.l: return ('l');
                case Key.m: return ('m');
                case Key.n: return ('n');
                case Key.o: return ('o');
                case Key.p: return ('p');
                case Key.q: return ('q');
                case Key.r: return ('r');
                case Key.s: return ('s');
                case Key.t: return ('t');
                case Key.u: return ('u');
                case Key.v: return ('v');
                case Key.w: return ('w');
                case Key.x: return ('x');
                case Key.y: return ('y');
                case Key.z: return ('z');
            }
            return (NOT_A_DIGIT);
        }

        /// <summary>
        /// Set once by the constructor and read by the instance ToChar.
        /// </summary>
        private Key mKey;

        public KeyState( Key pKey, Modifiers pModifiers )
        {
            mKey = pKey;
        }

    }
}
