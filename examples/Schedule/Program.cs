using System;

namespace Schedule
{
    public static class Program
    {
        public static void Main()
        {
            Console.WriteLine("to be written");
        }
    }
}
