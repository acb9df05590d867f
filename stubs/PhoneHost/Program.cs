// The start: `dotnet run --project stubs/PhoneHost`, then one command a line on standard input.
using System;

namespace PhoneHost
{
    public static class Program
    {
        public static void Main()
        {
            var host = new Host(Console.Out);
            host.Start();
            string line;
            while (!host.Ended && (line = Console.ReadLine()) != null)
            {
                host.Execute(line);
            }
            host.Close();
        }
    }
}
