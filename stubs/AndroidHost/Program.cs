// The device host's console: boots the phone with the app and reads commands from the arguments
// (separated by ";") or, without any, from standard input; the screen is printed after each step.
using System;
using System.IO;
using System.Linq;

namespace AndroidHost
{
    static class Program
    {
        /// <summary>
        /// usage: CaldeTo.AndroidHost api=http://127.0.0.1:PORT/apps/ [data=DIR] [COMMAND; COMMAND ...]
        /// </summary>
        static int Main(string[] args)
        {
            var options = new[] { "api=", "data=" };
            bool IsOption(string a) => options.Any(o => a.StartsWith(o, StringComparison.Ordinal));
            string Option(string name) => args.FirstOrDefault(a => a.StartsWith(name + "=", StringComparison.Ordinal))?.Substring(name.Length + 1);
            var commands = string.Join(" ", args.Where(a => !IsOption(a)))
                .Split(';', StringSplitOptions.RemoveEmptyEntries).Select(c => c.Trim()).ToList();
            var api = Option("api");
            if (api == null)
            {
                Console.Error.WriteLine("note: no api=URL given; the app keeps the API address in its settings.");
            }

            var phone = Phone.Start(Phone.LoadApp(), api, Option("data") ?? Path.Combine(AppContext.BaseDirectory, "phone-data"));
            Console.WriteLine(phone.Screen());
            var input = commands.Count > 0 ? commands : ReadLines();
            foreach (var command in input)
            {
                Console.WriteLine("$ " + command);
                var output = phone.Execute(command);
                if (output == null)
                {
                    break;
                }

                Console.WriteLine(output);
            }

            return 0;
        }

        static System.Collections.Generic.IEnumerable<string> ReadLines()
        {
            Console.Error.WriteLine(Phone.Help);
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                yield return line;
            }
        }
    }
}
