// Stand-in for the DocPlace application's DocPlace.exe, which can't be had here: it prints the
// arguments it was started with.
using System;

namespace DocPlace
{
    static class Program
    {
        static void Main(string[] args)
        {
            Console.WriteLine("DocPlace.exe started with: {0}", string.Join(" ", args));
        }
    }
}
