// The device's command line: starts the app (AndroidDevice.Launch) and reads one command a line
// from standard input. Alerts, toasts, shared text and opened URLs are printed as they happen,
// each line starting with "» ".
//
//   show                     the current page: tabs (by index), toolbar, title view, elements
//                            (type #name "text"; a map's pins, then its shape counts), dialogs
//   tap <name|text>          tap a button, tab, toolbar item, list row, map pin (by label, the topmost),
//                            radio button, or anything tappable (title view elements too; an icon button
//                            by its image)
//   info <label>             tap the info window of the map pin with that label (the topmost)
//   tab <n>                  select the n-th tab (from 0) of the tabbed page on screen
//   type <name|text> <text>  focus an input and type the text in place of its contents
//   enter <name|text>        press the keyboard's return key in an input
//   pick <name|text> <n|text>  pick a list row, picker item or tab header (by index or text)
//   drag <name|text> <i> <j> drag row i of the list (named, or holding the element) onto row j
//   answer <button> [input]  press a button of the open alert / action sheet / prompt / date / time
//                            dialog (a button with blank text: #0, #1, ...); a prompt takes the input
//   date <yyyy-MM-dd>        turn the open date dialog to that date (then: answer OK)
//   time <HH:mm>             turn the open time dialog to that time (then: answer OK)
//   back                     the back key
//   help, quit
//
// Start: DISTANCE_SERVER=http://127.0.0.1:5080 dotnet run --project stubs/AndroidHost [-- --font-scale 1.3]
using System;
using System.Globalization;
using System.Linq;

namespace AndroidHost
{
    public static class Program
    {
        const string Usage = @"commands:
  show                       the current page (tabs by index, title view, elements, dialogs)
  tap <name|text>            tap a button, tab, toolbar item, list row, map pin, radio button or tappable element
  info <label>               tap the info window of the map pin with that label
  tab <n>                    select the n-th tab (from 0)
  type <name|text> <text>    focus an input and type the text
  enter <name|text>          press the return key in an input
  pick <name|text> <n|text>  pick a list row, picker item or tab header
  drag <name|text> <i> <j>   drag row i of a list onto row j
  answer <button> [input]    press a dialog button (#0, #1 for blank ones); a prompt takes the input
  date <yyyy-MM-dd>          set the open date dialog (then: answer OK)
  time <HH:mm>               set the open time dialog (then: answer OK)
  back                       the back key
  help | quit";

        public static int Main(string[] args)
        {
            var fontScale = 1f;
            for (var i = 0; i < args.Length - 1; i++)
                if (args[i] == "--font-scale")
                    fontScale = float.Parse(args[i + 1], CultureInfo.InvariantCulture);

            AndroidDevice device;
            try
            {
                device = AndroidDevice.Launch(fontScale);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("The app did not start: " + e);
                return 1;
            }
            device.Reported += line => Console.WriteLine("» " + line.Replace("\n", "\n» "));
            foreach (var line in device.Log)
                Console.WriteLine("» " + line.Replace("\n", "\n» "));
            Console.WriteLine(device.Show());
            Console.WriteLine("(type help for commands)");

            string input;
            while ((input = Console.ReadLine()) != null)
            {
                var command = input.Trim();
                if (command.Length == 0)
                    continue;
                var verb = command.Split(' ')[0].ToLowerInvariant();
                var rest = command.Substring(verb.Length).Trim();
                try
                {
                    switch (verb)
                    {
                        case "show":
                            Console.WriteLine(device.Show());
                            break;
                        case "tap":
                            device.Tap(rest);
                            break;
                        case "info":
                            device.Info(rest);
                            break;
                        case "tab":
                            device.SelectTab(int.Parse(rest, CultureInfo.InvariantCulture));
                            break;
                        case "type":
                        {
                            var (target, text) = Split(rest);
                            device.Type(target, text);
                            break;
                        }
                        case "enter":
                            device.Enter(rest);
                            break;
                        case "pick":
                        {
                            var (target, item) = Split(rest);
                            device.Pick(target, item);
                            break;
                        }
                        case "drag":
                        {
                            var (target, rows) = Split(rest);
                            var (from, to) = Split(rows);
                            device.Drag(target, int.Parse(from, CultureInfo.InvariantCulture), int.Parse(to, CultureInfo.InvariantCulture));
                            break;
                        }
                        case "answer":
                        {
                            var (button, text) = Split(rest);
                            // A button whose text has spaces ("항차 삭제") is answered unquoted too.
                            if (device.Dialogs.LastOrDefault()?.Buttons.Contains(rest) == true)
                                (button, text) = (rest, "");
                            device.Answer(button, text.Length > 0 ? text : null);
                            break;
                        }
                        case "date":
                            device.SetDate(DateTime.ParseExact(rest, "yyyy-MM-dd", CultureInfo.InvariantCulture));
                            break;
                        case "time":
                            device.SetTime(TimeSpan.ParseExact(rest, new[] { @"h\:mm", @"hh\:mm" }, CultureInfo.InvariantCulture));
                            break;
                        case "back":
                            device.Back();
                            break;
                        case "help":
                            Console.WriteLine(Usage);
                            break;
                        case "quit":
                        case "exit":
                            return 0;
                        default:
                            Console.WriteLine("unknown command; " + Usage);
                            break;
                    }
                    if (device.Activity.IsFinishing)
                    {
                        Console.WriteLine("(the app has closed)");
                        return 0;
                    }
                }
                catch (Exception e) when (e is DeviceException || e is FormatException)
                {
                    Console.WriteLine("! " + e.Message);
                }
            }
            return 0;
        }

        /// <summary>"word rest" or "\"quoted words\" rest".</summary>
        static (string, string) Split(string text)
        {
            if (text.StartsWith("\""))
            {
                var end = text.IndexOf('"', 1);
                if (end > 0)
                    return (text.Substring(1, end - 1), text.Substring(end + 1).Trim());
            }
            var space = text.IndexOf(' ');
            return space < 0 ? (text, "") : (text.Substring(0, space), text.Substring(space + 1).Trim());
        }
    }
}
