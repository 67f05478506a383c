/*
 * String constants for the DriverUpdate action name and its NoDSAInstalled data value.
 */
using System;

namespace ML.CommonLibrary.Model.DriverUpdate
{
    public class DriverUpdate
    {
        public const string Action = "DriverUpdate";
        public const string NoDSAInstalledData = "NoDSAInstalled";
    }
}
