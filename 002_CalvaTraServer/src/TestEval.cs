using CalvaTra.Server;
using CalvaTra.Server.Interfaces;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;

namespace CalvaTra.Server
{
#if DEBUG
    [Export]
    class TestEval
    {
        public string Assign(ref string variable, string value)
        {
            variable = value;
            return variable;
        }

        public int Swap(ref int x, ref int y)
        {
            int tmp = x;
            x = y;
            y = tmp;
            return x;
        }

        public string Echo(String value = "optional")
        {
            return value;
        }

        public string Concat(params string[] values)
        {
            return String.Join(", ", values);
        }

        public bool Match(string value, string pattern)
        {
            return System.Text.RegularExpressions.Regex.IsMatch(value, pattern);
        }

        public IntPtr GetUserLocation(IUser user)
        {
            return user.Location;
        }

        public string DumpInvoice(IUser user)
        {
            var items = user["R"].Items;
            return String.Join(",", items.Select(i => (string)i[0]));
        }


        public string TestSpeed(IUser user)
        {
            var iterations = 10000000;
            List<int> speeds = new List<int>();
            var s = System.Diagnostics.Stopwatch.StartNew();
            var v = user["C"][2];
            s.Restart();
            for (int i = 0; i < iterations; i++)
            {
                string dummy = v;
            }
            s.Stop();

            speeds.Add((int)(iterations / s.Elapsed.TotalSeconds));
            v = user["C"][11];
            s.Restart();
            for (int i = 0; i < iterations; i++)
            {
                string dummy = v;
            }
            s.Stop();
            speeds.Add((int)(iterations / s.Elapsed.TotalSeconds));
            v = user["C"][1];
            s.Restart();
            for (int i = 0; i < iterations; i++)
            {
                string dummy = v;
            }
            s.Stop();
            speeds.Add((int)(iterations / s.Elapsed.TotalSeconds));
            v = user["C"][58];
            s.Restart();
            for (int i = 0; i < iterations; i++)
            {
                int dummy = v.IntValue;
            }
            s.Stop();
            speeds.Add((int)(iterations / s.Elapsed.TotalSeconds));


            var text = string.Format("{0}\t{1}\t{2}\t{3}", speeds[0], speeds[1], speeds[2], speeds[3]);
            using (System.IO.StreamWriter sw = System.IO.File.AppendText("speed.txt"))
            {
                sw.WriteLine(text);
            }
            return text;
        }

    }
#endif
}
