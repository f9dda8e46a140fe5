namespace BRIVEVEL.Utility.WinForm.Library
{
    public struct WINDOWINFO
    {
        /// <summary>
        /// cbSize must be set to the size of this struct before it is passed to GetWindowInfo.
        /// </summary>
        public uint cbSize;
        public RECT rcWindow;
        public RECT rcClient;
        public uint dwStyle;
        public uint dwExStyle;
        public uint dwWindowStatus;
        public uint cxWindowBorders;
        public uint cyWindowBorders;
        public short atomWindowType;
        public short wCreatorVersion;
    }
}
