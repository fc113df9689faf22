// Stands in for the ProConOS eCLR runtime: runs CappingSequence as a cyclic task, its I/O on standard input.
using System;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace ProConOS_eCLR
{
    public static unsafe class Runtime
    {
        private static readonly FieldInfo[] globals = typeof(ResGlobalVars).GetFields().Where(f => !f.FieldType.IsPointer)
            .Concat(typeof(ResGlobalVars.RVars).GetFields()).ToArray();

        public static void Main()
        {
            var program = new CappingSequence();
            program.__Init();
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < words.Length; i++)
                {
                    if (words[i] != "wait")
                        Set(words[i]);
                    else if (uint.TryParse(words.ElementAtOrDefault(++i), out uint ms))
                        Wait(program, ms);
                    else
                        Console.WriteLine("not a time in ms for wait: " + words.ElementAtOrDefault(i));
                }
            }
        }

        private static void Set(string word)
        {
            string[] nameValue = word.Split('=');
            FieldInfo field = globals.FirstOrDefault(f => f.Name == nameValue[0]);
            if (field == null || nameValue.Length != 2)
            {
                Console.WriteLine("not a global variable: " + nameValue[0]);
                return;
            }
            object value;
            try
            {
                value = Convert.ChangeType(nameValue[1], field.FieldType);
            }
            catch (Exception)
            {
                Console.WriteLine("not a value for " + field.Name + ": " + nameValue[1]);
                return;
            }
            if (field.IsStatic)
            {
                field.SetValue(null, value);
                return;
            }
            object r = *ResGlobalVars.__R;
            field.SetValue(r, value);
            *ResGlobalVars.__R = (ResGlobalVars.RVars)r;
        }

        private static void Wait(CappingSequence program, uint ms)
        {
            long end = Environment.TickCount64 + ms;
            while (Environment.TickCount64 < end)
            {
                program.__Process();
                Thread.Sleep(10);
            }
            Console.WriteLine(string.Join(" ", globals
                .Select(f => (f.Name, Value: f.GetValue(f.IsStatic ? null : *ResGlobalVars.__R)))
                .Where(g => Convert.ToInt64(g.Value) != 0)
                .Select(g => g.Name + "=" + (g.Value is true ? "TRUE" : g.Value))));
        }
    }
}
