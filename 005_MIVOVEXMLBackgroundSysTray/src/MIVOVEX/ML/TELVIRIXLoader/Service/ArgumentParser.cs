/*
 * Splits a command line into a database location, a wrapper DLL path, a method name and up to
 * three further string arguments for that method. Three to six arguments are accepted; fewer, more
 * or a null array log an error and leave the properties unset, with Parsed false. Example: five
 * arguments give WrapperArg the last two, and three give it an empty list.
 */
using System.Collections.Generic;

namespace MIVOVEX.ML.TELVIRIXLoader.Service
{
    public class ArgumentParser
    {
        public string DBLocation { get; }
        public string WrapperDllLocationPath { get;  }
        public string MethodToCall { get;  }
        public List<string> WrapperArg { get; set; }
        public List<int> WrapperIntArgs { get; set; }
        public bool Parsed { get; }

        public ArgumentParser(string[] args)
        {
            if(args == null)
            {
                Logger.Error("Null parameters");
                return;
            }

            if (args.Length < 3 || args.Length >= 7)
            {
                Logger.Error($"Incorrect number of parameters ({args.Length})");
                return;
            }

            DBLocation = args[0];
            WrapperDllLocationPath = args[1];
            MethodToCall = args[2];
            Parsed = true;

            WrapperArg = new List<string>();
            
            //if user not passed other arguments (constant function)
            if (args.Length<4)
                return;

            for (int i = 3; i < args.Length; i++)
            {
                WrapperArg.Add(args[i]);
            }
            Parsed = true;
        }
    }
}
