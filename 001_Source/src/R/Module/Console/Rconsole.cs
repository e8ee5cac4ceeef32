/*
 * Console write helpers with an optional foreground color.
 */
using System;

namespace R.ConsoleProcess
{
    public static class Rconsole
    {

        #region WriteLine
        public static void WriteLine(ConsoleColor color,object msj)
        {
            Console.ForegroundColor = color;
            Console.WriteLine(msj);
            // The color is reset to White rather than to the previous color, so later plain writes
            // appear white.
            Console.ForegroundColor = ConsoleColor.White;
        }
        public static void WriteLine(object msj)
        {
            Console.WriteLine(msj);
        }
        #endregion

        #region Write
        public static void Write(ConsoleColor color, object msj)
        {
            Console.ForegroundColor = color;
            Console.Write(msj);
            Console.ForegroundColor = ConsoleColor.White;
        }
        public static void Write(object msj)
        {
            Console.Write(msj);
        }
        #endregion
    }
}
