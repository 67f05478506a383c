/*
 * Turns key:value command-line tokens into a method name, string arguments and an optional cache
 * file path, choosing each by the token's first letter in any case; Parsed is set only once a
 * non-blank method name is found.
 */
using System;
using System.Collections.Generic;


namespace TELVIRIXRunner {
	class ArgsParser {
		public string Method { get; set; }
		public object[] Args { get; set; }
		public string CacheFilePath { get; set; }
		internal bool Parsed { get; set; }

		internal ArgsParser(IEnumerable<string> args) {
			List<string> telvirix_args = new List<string>();
			foreach(var arg in args) {
				switch(arg.ToLower()[0]) {
					case 'a':
						telvirix_args.Add(SplitArg(arg));
						break;
					case 'm':
						var method_name = SplitArg(arg);
						if(CheckMethodName(method_name)) {
							break;
						}
						// A blank method name ends parsing early, leaving Parsed false.
						return;
					case 'c':
						CacheFilePath = SplitArg(arg);
						break;
					default:
						break;
				}
			}

			if(Method == null)
				return;

			telvirix_args.RemoveAll(string.IsNullOrWhiteSpace);

			Args = telvirix_args.ToArray();
			Parsed = true;
		}

		bool CheckMethodName(string methodName) {
			if(string.IsNullOrWhiteSpace(methodName))
				return false;
			Method = methodName;
			return true;
		}

		static string SplitArg(string s) {
			if(s.Contains(":")) {
				// Only the first colon splits, so "a:x:y" yields "x:y".
				return s.Split(new[] { ':' }, 2)[1];
			}
			return null;
		}
	}
}
