// The device host (no Android counterpart): plays the phone for the app on the Android stand-in. It boots
// the app, points the app's API-URL setting at the server stand-in, starts the launcher screen and turns
// typed commands into touches, keys and sensor readings. Tests drive the same class in-process.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using AndroidStandIn;
using CaldeTo.Core.Helpers;
using MobileStandIn.Devices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace AndroidHost
{
    /// <summary>
    /// One running phone with the app on it.
    /// </summary>
    public sealed class Phone
    {
        /// <summary>
        /// ATH Movil's count of the day's approved payments.
        /// </summary>
        static int _athMovilTransactions;

        /// <summary>
        /// The commands, as the help text prints them.
        /// </summary>
        public const string Help =
            "tap ID[:N] | hold ID | row [LIST] N | type ID|_ TEXT[\\n] | scroll ID [PIXELS] | pick N | button TEXT | back | scan TEXT | card NUMBER [MM/YY [CVV]] | push KEY=VALUE[|KEY=VALUE...] | notification [ID] | athm approve|decline | wait | screen | quit";

        /// <summary>
        /// Boots the phone with the app: its Resource class and res folder (found beside the app's
        /// assembly or the host, else in the source tree), settings kept in dataDirectory, the app's
        /// Application created; then the app's API-URL setting is set to apiUrl (when given) and the
        /// launcher screen is started and run until idle.
        /// </summary>
        public static Phone Start(Assembly app, string apiUrl, string dataDirectory)
        {
            var resource = app.GetTypes().FirstOrDefault(t => t.Name == "Resource" && t.GetNestedType("Layout") != null)
                ?? throw new InvalidOperationException(app.GetName().Name + " has no generated Resource class.");
            Device.Boot(resource, FindRes(app), dataDirectory);
            if (apiUrl != null)
            {
                Device.OnUiThread(() => Helper.ApiUrl = apiUrl);
            }

            Device.StartLauncher();
            Device.RunUntilIdle();
            return new Phone();
        }

        /// <summary>
        /// The app's assembly, CaldeTo.Droid, built beside the host.
        /// </summary>
        public static Assembly LoadApp()
        {
            return Assembly.Load("CaldeTo.Droid");
        }

        /// <summary>
        /// The screen as text.
        /// </summary>
        public string Screen()
        {
            return Device.Screen();
        }

        /// <summary>
        /// Runs one command, waits until the app is idle and returns what the phone shows: a line saying
        /// why the command could not be done (if so), then the screen. "quit" returns null.
        /// </summary>
        public string Execute(string command)
        {
            var words = (command ?? "").Trim();
            var verb = words.Split(' ')[0].ToLowerInvariant();
            var rest = words.Length > verb.Length ? words.Substring(verb.Length).Trim() : "";
            var output = new StringBuilder();
            try
            {
                switch (verb)
                {
                    case "":
                    case "screen":
                        break;
                    case "quit":
                    case "exit":
                        return null;
                    case "tap":
                        Device.Tap(Required(rest, "tap ID"));
                        break;
                    case "hold":
                        Device.LongPress(Required(rest, "hold ID"));
                        break;
                    case "row":
                        var parts = Required(rest, "row [LIST] N").Split(' ', StringSplitOptions.RemoveEmptyEntries);
                        Device.TapRow(parts.Length > 1 ? parts[0] : null, Number(parts.Last()));
                        break;
                    case "type":
                        var space = Required(rest, "type ID TEXT").IndexOf(' ');
                        Device.Type(space < 0 ? rest : rest.Substring(0, space), space < 0 ? "" : rest.Substring(space + 1).Replace("\\n", "\n"));
                        break;
                    case "scroll":
                        var scroll = Required(rest, "scroll ID [PIXELS]").Split(' ', StringSplitOptions.RemoveEmptyEntries);
                        Device.Scroll(scroll[0], scroll.Length > 1 ? Number(scroll[1]) : Android.App.Application.Context.Resources.DisplayMetrics.HeightPixels);
                        break;
                    case "pick":
                        Device.PickItem(Number(Required(rest, "pick N")));
                        break;
                    case "button":
                        Device.PressButton(Required(rest, "button TEXT"));
                        break;
                    case "back":
                        Device.Back();
                        break;
                    case "scan":
                        if (!Scanner.Scan(Required(rest, "scan TEXT")))
                        {
                            output.AppendLine("! no scanner is open (or it does not read this kind of code)");
                        }

                        break;
                    case "card":
                        Card(Required(rest, "card NUMBER [MM/YY [CVV]]"), output);
                        break;
                    case "athm":
                        AthMovil(Required(rest, "athm approve|decline"), output);
                        break;
                    case "push":
                        DeliverPush(Required(rest, "push KEY=VALUE[|KEY=VALUE...]"));
                        break;
                    case "notification":
                        Device.TapNotification(rest.Length > 0 ? Number(rest) : (int?)null);
                        break;
                    case "wait":
                        break;
                    case "help":
                        output.AppendLine(Help);
                        return output.ToString();
                    default:
                        output.AppendLine("! unknown command; " + Help);
                        return output.ToString();
                }
            }
            catch (Exception e) when (e is ActionException || e is FormatException)
            {
                output.AppendLine("! " + e.Message);
            }

            if (!Device.RunUntilIdle())
            {
                output.AppendLine("! the app is still busy");
            }

            output.Append(Device.Screen());
            return output.ToString();
        }

        /// <summary>
        /// The camera of the card screen reads a card: number, expiry MM/YY (default 12 months ahead) and CVV.
        /// </summary>
        static void Card(string text, StringBuilder output)
        {
            var parts = text.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            var expiry = DateTime.Today.AddYears(1);
            if (parts.Length > 1)
            {
                expiry = DateTime.ParseExact(parts[1], "MM/yy", CultureInfo.InvariantCulture);
            }

            if (!CardReader.Read(parts[0], expiry.Month, expiry.Year, parts.Length > 2 ? parts[2] : null))
            {
                output.AppendLine("! no card screen is open");
            }
        }

        /// <summary>
        /// A push message arrives from the push service: its data are the KEY=VALUE pairs (message,
        /// redirect, image, sound, push-id, ...); a "notification" pair makes it a notification push
        /// with that body instead.
        /// </summary>
        static void DeliverPush(string text)
        {
            var data = new Dictionary<string, string>();
            foreach (var pair in text.Split('|'))
            {
                var equals = pair.IndexOf('=');
                if (equals <= 0)
                {
                    throw new FormatException("not KEY=VALUE: " + pair);
                }

                data[pair.Substring(0, equals).Trim()] = pair.Substring(equals + 1);
            }

            data.Remove("notification", out var body);
            Push.Deliver(data, body).GetAwaiter().GetResult();
        }

        /// <summary>
        /// ATH Movil's app (another app on the phone) answers the payment the app handed it last: the
        /// customer approves or declines it there, and ATH Movil opens the app's launcher screen with the
        /// result as JSON in the "paymentResult" extra: the cart reference the app gave, the status and,
        /// for an approved payment, the day's transaction number and a reference.
        /// </summary>
        static void AthMovil(string answer, StringBuilder output)
        {
            var approve = answer == "approve";
            if (!approve && answer != "decline")
            {
                throw new FormatException("usage: athm approve|decline");
            }

            var payment = Device.TakeIntentToOtherApp("athm://payment");
            if (payment == null)
            {
                output.AppendLine("! ATH Movil has no payment from the app");
                return;
            }

            var purchase = JObject.Parse(payment.GetStringExtra("purchaseJson") ?? "{}");
            output.AppendLine("ATH Movil: " + (approve ? "approved" : "declined") + " the payment of " + (string)purchase["total"] + " to " + (string)purchase["businessToken"]);
            var result = new JObject
            {
                ["completed"] = approve ? "true" : "false",
                ["status"] = approve ? "Success" : "Canceled",
                ["cartReferenceId"] = payment.GetStringExtra("cartReferenceId"),
                ["dailyTransactionId"] = approve ? (++_athMovilTransactions).ToString(CultureInfo.InvariantCulture) : null,
                ["transactionReference"] = approve ? Guid.NewGuid().ToString("N").Substring(0, 12).ToUpperInvariant() : null
            };
            Device.StartLauncherFromOtherApp(new Dictionary<string, string> { ["paymentResult"] = result.ToString(Formatting.None) });
        }

        static string Required(string value, string usage)
        {
            return value.Length > 0 ? value : throw new FormatException("usage: " + usage);
        }

        static int Number(string value)
        {
            return int.TryParse(value, out var n) ? n : throw new FormatException("not a number: " + value);
        }

        /// <summary>
        /// The res folder: Resources/res beside the app's assembly or the host (the app's build copies it
        /// there), else 002_CaldeTo/Resources/res in a folder above.
        /// </summary>
        static string FindRes(Assembly app)
        {
            foreach (var folder in new[] { Path.GetDirectoryName(app.Location), AppContext.BaseDirectory })
            {
                var res = Path.Combine(folder ?? "", "Resources", "res");
                if (Directory.Exists(res))
                {
                    return res;
                }
            }

            for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
            {
                var res = Path.Combine(dir.FullName, "002_CaldeTo", "Resources", "res");
                if (Directory.Exists(res))
                {
                    return res;
                }
            }

            throw new DirectoryNotFoundException("The app's Resources/res folder was not found.");
        }
    }
}
