namespace OneApp.ZALSAREL.CoreLibrary.SystemInformation.Model {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="CoreFamily", Namespace="http://schemas.datacontract.org/2004/07/OneApp.ZALSAREL.CoreLibrary.SystemInformati" +
        "on.Model")]
    public enum CoreFamily {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GenUnknown,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Gen9,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Gen10,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Gen11,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Gen12,
    }
}
