/*
 * Reads console lines forever, lowercases them and raises CommandEvent for each non-empty line.
 */
using System;

namespace R.ConsoleProcess
{
   public static class RconsoleCommand
    {
        public delegate void CommandDel(string command);
        public static event CommandDel CommandEvent;

        /// <summary>
        /// eg: static void command(string command)
        /// </summary>
        public static void ReadCommand(CommandDel commandMethod)
        {
                CommandEvent += commandMethod;

                string message;

                // The loop never returns, so the calling thread is given over to reading input.
                while ( true )
                {
                    message = Console.ReadLine().ToLower();

                    if (message.Length > 0) CommandEvent(message);
                }
        }
    }
}
