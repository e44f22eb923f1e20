// Launcher: runs the app on the stand-in phone in this console (data root = first argument, "data" by default).
using System;

StandIn.Host.Run(typeof(Volcan.MainActivity), args.Length > 0 ? args[0] : "data", Console.In, Console.Out);
