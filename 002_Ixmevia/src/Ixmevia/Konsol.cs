/*
 * Static helpers write text to the console, with or without a trailing newline. Each can
 * optionally use a given foreground color, and there is also a fixed dash separator line and an
 * empty line.
 */
using System;

namespace Ixmevia
{
    public class Konsol
    {
        public static void Yaz(string icerik)
        {
            Console.WriteLine(icerik);
        }
        public static void Yaz(ConsoleColor renk, string icerik)
        {
            // Save the current color first and restore it after writing, so later uncolored output
            // keeps the previous color.
            ConsoleColor eskiRenk = Console.ForegroundColor;
            Console.ForegroundColor = renk;
            Console.WriteLine(icerik);
            Console.ForegroundColor = eskiRenk;
        }
        public static void YazCizgi(string icerik)
        {
            // Write leaves the cursor on the same line, so the next output continues right after
            // this text.
            Console.Write(icerik);
        }
        public static void YazCizgi(ConsoleColor renk, string icerik)
        {
            ConsoleColor eskiRenk = Console.ForegroundColor;
            Console.ForegroundColor = renk;
            Console.Write(icerik);
            Console.ForegroundColor = eskiRenk;
        }
        public static void Cizgi()
        {
            Console.WriteLine("-------------------------------------------------------------------------------");
        }
        /// <summary>
        /// Draws the same separator as Cizgi(), temporarily switching to the given color.
        /// </summary>
        public static void Cizgi(ConsoleColor renk)
        {
            ConsoleColor eskiRenk = Console.ForegroundColor;
            Console.ForegroundColor = renk;
            Console.WriteLine("-------------------------------------------------------------------------------");
            Console.ForegroundColor = eskiRenk;
        }
        public static void Bosluk()
        {
            Console.WriteLine("");
        }
    }
}
