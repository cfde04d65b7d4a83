// Stand-in for the phone's keyboard dialog (Microsoft.Xna.Framework.GamerServices.Guide): it asks on the
// console and reads one line of standard input in the background.
using System;
using System.Threading.Tasks;

namespace Microsoft.Xna.Framework.GamerServices
{
    public static class Guide
    {
        public static IAsyncResult BeginShowKeyboardInput(PlayerIndex player, string title, string description,
            string defaultText, AsyncCallback callback, object state)
        {
            Console.WriteLine(title);
            Console.Write(description + " [" + defaultText + "] ");
            Task<string> input = Task.Factory.StartNew(s =>
            {
                // An empty line confirms the pre-filled text; the end of input cancels the dialog.
                string line = Console.ReadLine();
                return line == "" ? defaultText : line;
            }, state);
            input.ContinueWith(t => callback(t));
            return input;
        }

        public static string EndShowKeyboardInput(IAsyncResult result)
        {
            return ((Task<string>)result).Result;
        }
    }
}
