/*
 * Converts an integer key code to a Keys value by explicit lookup. Each listed case returns the
 * Keys member whose numeric value equals the case label, and any other value returns Keys.None.
 */
using System.Windows.Forms;

namespace MIVOVEX.ML.BackgroundSysTray.HotKey
{
    public static class HotKeyMapping
    {
        /// <summary>
        /// Unlike a plain cast to Keys, only listed codes pass through: GetKeys(0x41) returns
        /// Keys.A, while GetKeys(0x0A), which has no case, returns Keys.None.
        /// </summary>
        public static Keys GetKeys(int val)
        {
            // The match is on the whole int, so a value carrying modifier flags, such as
            // (int)(Keys.Control | Keys.A) = 0x20041, falls to default; mask with 0xFFFF first if
            // modifiers may be present.
            switch (val)
            {
                case 0x00000000: return Keys.None;               
                // Mouse buttons and Cancel are listed; codes 0x05 to 0x07 are not and return
                // Keys.None.
                case 0x00000001: return Keys.LButton;            
                case 0x00000002: return Keys.RButton;            
                case 0x00000003: return Keys.Cancel;             
                case 0x00000004: return Keys.MButton;
                // Back and Tab are listed; 0x0A to 0x0F, which includes Enter (0x0D), return
                // Keys.None.
                case 0x00000008: return Keys.Back;               
                case 0x00000009: return Keys.Tab;             
                // ShiftKey, ControlKey and Menu are the plain modifier key codes, not the Shift,
                // Control and Alt flag values, which lie above 0xFFFF.
                case 0x00000010: return Keys.ShiftKey;         
                case 0x00000011: return Keys.ControlKey;        
                case 0x00000012: return Keys.Menu;             
                // Digits 0x30 to 0x39 match the ASCII codes of '0' to '9'; the gap 0x13 to 0x2F,
                // which includes Escape (0x1B) and Space (0x20), returns Keys.None.
                case 0x00000030: return Keys.D0;                 
                case 0x00000031: return Keys.D1;                 
                case 0x00000032: return Keys.D2;                 
                case 0x00000033: return Keys.D3;                 
                case 0x00000034: return Keys.D4;                 
                case 0x00000035: return Keys.D5;                 
                case 0x00000036: return Keys.D6;                 
                case 0x00000037: return Keys.D7;                  
                case 0x00000038: return Keys.D8;                 
                case 0x00000039: return Keys.D9;            
                // Letters 0x41 to 0x5A match uppercase ASCII 'A' to 'Z'. Lowercase codes are not
                // letters here: 0x61 to 0x69 give NumPad1 to NumPad9, and 0x70 to 0x7A give F1 to
                // F11.
                case 0x00000041: return Keys.A;                  
                case 0x00000042: return Keys.B;                  
                case 0x00000043: return Keys.C;                  
                case 0x00000044: return Keys.D;                  
                case 0x00000045: return Keys.E;                  
                case 0x00000046: return Keys.F;                  
                case 0x00000047: return Keys.G;                  
                case 0x00000048: return Keys.H;                  
                case 0x00000049: return Keys.I;                  
                case 0x0000004A: return Keys.J;                  
                case 0x0000004B: return Keys.K;                  
                case 0x0000004C: return Keys.L;                  
                case 0x0000004D: return Keys.M;
                case 0x0000004E: return Keys.N;                  
                case 0x0000004F: return Keys.O;                  
                case 0x00000050: return Keys.P;                  
                case 0x00000051: return Keys.Q;                  
                case 0x00000052: return Keys.R;                  
                case 0x00000053: return Keys.S;                  
                case 0x00000054: return Keys.T;                  
                case 0x00000055: return Keys.U;                  
                case 0x00000056: return Keys.V;                  
                case 0x00000057: return Keys.W;                  
                case 0x00000058: return Keys.X;                  
                case 0x00000059: return Keys.Y;                  
                case 0x0000005A: return Keys.Z;                 
                // Keypad digits run 0x60 to 0x69; the keypad operators 0x6A to 0x6F have no case
                // and return Keys.None.
                case 0x00000060: return Keys.NumPad0;            
                case 0x00000061: return Keys.NumPad1;            
                case 0x00000062: return Keys.NumPad2;            
                case 0x00000063: return Keys.NumPad3;            
                case 0x00000064: return Keys.NumPad4;            
                case 0x00000065: return Keys.NumPad5;            
                case 0x00000066: return Keys.NumPad6;            
                case 0x00000067: return Keys.NumPad7;            
                case 0x00000068: return Keys.NumPad8;            
                case 0x00000069: return Keys.NumPad9;                
                // F1 to F24 are contiguous, so F(n) is 0x6F + n; e.g. F12 is 0x6F + 12 = 0x7B.
                case 0x00000070: return Keys.F1;                 
                case 0x00000071: return Keys.F2;                 
                case 0x00000072: return Keys.F3;                 
                case 0x00000073: return Keys.F4;                 
                case 0x00000074: return Keys.F5;                 
                case 0x00000075: return Keys.F6;                 
                case 0x00000076: return Keys.F7;                 
                case 0x00000077: return Keys.F8;                 
                case 0x00000078: return Keys.F9;                 
                case 0x00000079: return Keys.F10;                 
                case 0x0000007A: return Keys.F11;               
                case 0x0000007B: return Keys.F12;            
                case 0x0000007C: return Keys.F13;                
                case 0x0000007D: return Keys.F14;                
                case 0x0000007E: return Keys.F15;                
                case 0x0000007F: return Keys.F16;                
                case 0x00000080: return Keys.F17;                
                case 0x00000081: return Keys.F18;                
                case 0x00000082: return Keys.F19;                
                case 0x00000083: return Keys.F20;                
                case 0x00000084: return Keys.F21;                
                case 0x00000085: return Keys.F22;                
                case 0x00000086: return Keys.F23;                
                case 0x00000087: return Keys.F24;
                // Negative values, codes above 0x87 and unlisted codes in between all return
                // Keys.None, the same result as an input of zero, so callers cannot tell them
                // apart.
                default: return Keys.None;
            }
        }
    }
}
