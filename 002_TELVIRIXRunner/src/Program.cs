/*
 * Parses the arguments, calls the named public TELVIRIXManager method by reflection with every
 * argument as a string, and reports its native-integer result as both console output and exit
 * code; any failure maps to -1.
 */
using System;
using System.Collections.Generic;
using Igloo.Core.TELVIRIX;

namespace TELVIRIXRunner {
	class Program {
		internal static int Main(string[] args) {
			var parsedArgs = new ArgsParser(args);
			if(!parsedArgs.Parsed)
				return Exit(new IntPtr(-1));

			var telvirixManager = new TELVIRIXManager();

			if(!string.IsNullOrWhiteSpace(parsedArgs.CacheFilePath)) {
				// The cache file path becomes the first argument of the call.
				parsedArgs.Args = AddCacheFileToArgs(parsedArgs);
			}

			return Exit(InvokeMethod(telvirixManager, parsedArgs.Method, parsedArgs.Args));
		}

		public static nint InvokeMethod(TELVIRIXManager manager, string methodName, object[] args) {
			try {
				var argTypes = new Type[args.Length];

				for(int i = 0; i < args.Length; i++) {
					argTypes[i] = typeof(String);
				}

				// Lookup needs an overload with exactly that many string parameters; a missing
				// method, a null result or a non-nint return all end as -1.
				var result = manager.GetType().GetMethod(methodName, argTypes)?.Invoke(manager, args);
				if(result is null) {
					return new IntPtr(-1);
				}
				return (nint)result;

			} catch(Exception) {
				return new IntPtr(-1);
			}
		}

		static object[] AddCacheFileToArgs(ArgsParser parsedArgs) {
			var newArgs = new List<object>() { parsedArgs.CacheFilePath };
			newArgs.AddRange(parsedArgs.Args);
			return newArgs.ToArray();
		}

		static int Exit(IntPtr result) {
			// An exit code keeps only 8 bits on Linux, so the full value is printed for 006's Runner.
			Console.WriteLine(result.ToInt32());
			Environment.Exit(result.ToInt32());
			return result.ToInt32();
		}
	}
}
