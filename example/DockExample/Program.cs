// Does the host web service's part, which is not in this repository: loads the library's config
// once, calls the Process job named by the first argument with the other arguments, and prints the
// Result's Title and then each Detail line.
// Usage: mono DockExample.exe <job> <argument>...
using System;
using System.Linq;
using DockLibrary;

namespace DockExample
{
    static class Program
    {
        static int Main(string[] args)
        {
            string config = ConfigData.GetConfigData();
            if (config != "OK") Console.Error.WriteLine("GetConfigData: " + config);
            if (args.Length == 0 || typeof(Process).GetMethod(args[0]) == null)
            {
                Console.Error.WriteLine("Usage: DockExample.exe <Process job> <argument>...");
                return 2;
            }
            Result result = (Result)typeof(Process).GetMethod(args[0]).Invoke(new Process(), args.Skip(1).ToArray<object>());
            Console.WriteLine(result.Title);
            foreach (string line in result.Detail) Console.WriteLine(line);
            return 0;
        }
    }
}
