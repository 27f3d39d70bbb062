// STAND-IN for a real fiscal printer or cash register; not the device's firmware. It keeps what
// the program sends and answers reads from it, so the program's links can be run without a device.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Text;
using System.Threading;
using Communication.Core;

namespace DeviceStandIn
{
    /// <summary>
    /// A device answering the orders of the program's links, framed as <see cref="Frame"/> says.
    /// An order ending in "set" or "send" keeps its packet under the order's stem (rows whose
    /// first field is a number followed by more fields are kept one per number, a one-value
    /// setting replaces what was kept); one ending in "get" or "read" answers what its stem
    /// keeps, fitted to the device's starting answer where the device file gives one, and with
    /// a [from, to] packet only the rows numbered in that range; a read whose stem ends in
    /// "zero" answers the plain read and then empties it. One ending in "del" or "delete"
    /// drops the rows with the numbers it names. PLU sales are checked against the rate each
    /// PLU name was first sold with. Any other order is an action and is acknowledged.
    ///
    /// The device file, one directive a line ('#' starts a comment):
    ///   answer ORDER        the starting answer of a read, one list a line after it (fields in the
    ///                       frame's notation, separated by TAB; "-" is an empty list)
    ///   plucheck ORDER CODE a sale of [name, rate, ...]; a name sold before with another rate is
    ///                       refused with CODE
    ///   pluquery ORDER      answers [known 1/0, the name's rate as "0.00" text or "?"]
    ///   invalid CODE        the code for input the device cannot take (a sale without a name)
    ///   clock ORDER         answers [the stand-in's current time]
    ///   named ORDER FIELD   a send of ORDER with an empty field FIELD (from 0) is refused as invalid
    /// </summary>
    public class Device
    {
        private readonly Dictionary<string, List<IList<object>>> starting = new Dictionary<string, List<IList<object>>>();
        private readonly Dictionary<string, List<IList<object>>> kept = new Dictionary<string, List<IList<object>>>();
        private readonly Dictionary<string, int> pluChecks = new Dictionary<string, int>();
        private readonly HashSet<string> pluQueries = new HashSet<string>();
        private readonly HashSet<string> clocks = new HashSet<string>();
        private readonly Dictionary<string, int> named = new Dictionary<string, int>();
        private readonly Dictionary<string, object> pluRates = new Dictionary<string, object>();
        private readonly int invalidCode = 1;
        private static readonly string[] KeepSuffixes = { "send", "set" };
        private static readonly string[] ReadSuffixes = { "read", "get" };
        private static readonly string[] DeleteSuffixes = { "delete", "del" };

        public Device(string deviceFile)
        {
            List<IList<object>> current = null;
            foreach (string raw in File.ReadAllLines(deviceFile))
            {
                string line = raw.Split('#')[0].TrimEnd();
                if (line.Trim().Length == 0)
                    continue;
                string[] words = line.Split(' ');
                switch (words[0])
                {
                    case "answer":
                        starting[Stem(words[1])] = current = new List<IList<object>>();
                        break;
                    case "plucheck":
                        pluChecks[words[1]] = int.Parse(words[2]);
                        break;
                    case "pluquery":
                        pluQueries.Add(words[1]);
                        break;
                    case "named":
                        named[words[1]] = int.Parse(words[2]);
                        break;
                    case "clock":
                        clocks.Add(words[1]);
                        break;
                    case "invalid":
                        invalidCode = int.Parse(words[1]);
                        break;
                    default:
                        if (current == null)
                            throw new FormatException("Fields before an answer: " + raw);
                        current.Add(line.Trim() == "-" ? new List<object>()
                            : line.Trim().Split(Frame.FieldSeparator).Select(Frame.DecodeField).ToList());
                        break;
                }
            }
        }

        /// <summary>
        /// Answers frames on the port until cancelled. Text is read as single bytes, so whatever
        /// encoding the program uses comes back as it was sent.
        /// </summary>
        public void Serve(string portName, CancellationToken stop)
        {
            using (var port = new SerialPort(portName) { Encoding = Encoding.Latin1, NewLine = "\n", ReadTimeout = 200 })
            {
                port.Open();
                while (!stop.IsCancellationRequested)
                {
                    string line;
                    try { line = port.ReadLine(); }
                    catch (TimeoutException) { continue; }
                    port.WriteLine(Answer(line));
                }
            }
        }

        /// <summary>
        /// The answer frame to one request frame.
        /// </summary>
        public string Answer(string request)
        {
            string order;
            List<IList<object>> packet;
            try
            {
                packet = Frame.Decode(request, out order);
            }
            catch (FormatException)
            {
                return invalidCode.ToString(CultureInfo.InvariantCulture);
            }
            if (pluChecks.ContainsKey(order))
                return CheckPlu(packet, pluChecks[order]);
            if (pluQueries.Contains(order))
                return QueryPlu(packet);
            int field;
            if (named.TryGetValue(order, out field) && packet.Any(l => l.Count <= field || Convert.ToString(l[field]).Trim().Length == 0))
                return invalidCode.ToString(CultureInfo.InvariantCulture);
            if (clocks.Contains(order))
                return Frame.Encode("0", new List<IList<object>> { new List<object> { DateTime.Now } });
            string stem = Stem(order);
            string lower = order.ToLowerInvariant();
            if (KeepSuffixes.Any(lower.EndsWith))
                Keep(stem, packet);
            else if (DeleteSuffixes.Any(lower.EndsWith))
                Delete(stem, packet);
            else if (ReadSuffixes.Any(lower.EndsWith))
            {
                bool zero = stem.EndsWith("zero");
                stem = zero ? stem.Substring(0, stem.Length - 4) : stem;
                string answer = Frame.Encode("0", Read(stem, packet));
                if (zero)
                    kept[stem] = starting[stem] = new List<IList<object>>();
                return answer;
            }
            return "0";
        }

        private static string Stem(string order)
        {
            string lower = order.ToLowerInvariant();
            string suffix = KeepSuffixes.Concat(ReadSuffixes).Concat(DeleteSuffixes).FirstOrDefault(lower.EndsWith);
            return suffix == null ? lower : lower.Substring(0, lower.Length - suffix.Length);
        }

        private static bool Numbered(IList<IList<object>> lists)
        {
            return lists.Count > 0 && lists.All(l => l.Count > 1 && l[0] is int);
        }

        private void Keep(string stem, List<IList<object>> packet)
        {
            List<IList<object>> rows;
            if (!Numbered(packet) || !kept.TryGetValue(stem, out rows) || !Numbered(rows))
            {
                kept[stem] = packet;
                return;
            }
            foreach (IList<object> row in packet)
            {
                rows.RemoveAll(r => r[0].Equals(row[0]));
                rows.Add(row);
            }
            rows.Sort((a, b) => ((int)a[0]).CompareTo((int)b[0]));
        }

        private void Delete(string stem, List<IList<object>> packet)
        {
            List<IList<object>> rows;
            if (kept.TryGetValue(stem, out rows))
                foreach (IList<object> row in packet.Where(l => l.Count > 0))
                    rows.RemoveAll(r => r.Count > 0 && r[0].Equals(row[0]));
        }

        private List<IList<object>> Read(string stem, List<IList<object>> packet)
        {
            List<IList<object>> rows;
            List<IList<object>> start;
            starting.TryGetValue(stem, out start);
            if (!kept.TryGetValue(stem, out rows))
                return start ?? new List<IList<object>>();
            if (packet.Count == 1 && packet[0].Count == 2 && packet[0].All(v => v is int) && Numbered(rows))
                return rows.Where(r => (int)r[0] >= (int)packet[0][0] && (int)r[0] <= (int)packet[0][1]).ToList();
            if (start == null)
                return rows;
            // Each kept list replaces the trailing fields of the starting list, e.g. rates kept
            // after a status prefix the device always gives.
            var answer = new List<IList<object>>();
            for (int i = 0; i < Math.Max(start.Count, rows.Count); i++)
            {
                if (i >= rows.Count) { answer.Add(start[i]); continue; }
                if (i >= start.Count) { answer.Add(rows[i]); continue; }
                int lead = Math.Max(0, start[i].Count - rows[i].Count);
                answer.Add(start[i].Take(lead).Concat(rows[i].Skip(rows[i].Count - (start[i].Count - lead))).ToList());
            }
            return answer;
        }

        private string CheckPlu(List<IList<object>> packet, int lockedCode)
        {
            if (packet.Count == 0 || packet[0].Count < 2 || !(packet[0][0] is string) || ((string)packet[0][0]).Trim().Length == 0)
                return invalidCode.ToString(CultureInfo.InvariantCulture);
            string name = ((string)packet[0][0]).Trim();
            object rate;
            if (pluRates.TryGetValue(name, out rate) && !Equals(Convert.ToString(rate, CultureInfo.InvariantCulture), Convert.ToString(packet[0][1], CultureInfo.InvariantCulture)))
                return lockedCode.ToString(CultureInfo.InvariantCulture);
            pluRates[name] = packet[0][1];
            return "0";
        }

        private string QueryPlu(List<IList<object>> packet)
        {
            if (packet.Count == 0 || packet[0].Count == 0 || !(packet[0][0] is string))
                return invalidCode.ToString(CultureInfo.InvariantCulture);
            object rate;
            bool known = pluRates.TryGetValue(((string)packet[0][0]).Trim(), out rate);
            string text = known ? Convert.ToDouble(rate, CultureInfo.InvariantCulture).ToString("0.00", CultureInfo.InvariantCulture) : "?";
            return Frame.Encode("0", new List<IList<object>> { new List<object> { known ? 1 : 0, text } });
        }
    }
}
