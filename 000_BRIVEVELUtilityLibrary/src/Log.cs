namespace BRIVEVEL.Utility.Library { }
