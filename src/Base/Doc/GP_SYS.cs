namespace CS.Base.Doc
{
    /// <summary>Texts of the general parts of the program, in the user's language.</summary>
    public static class GP_SYS
    {
        public static string Get(string en, string cn)
        {
            return RscSYS.Get(en, cn);
        }

        public static void Show(string en, string cn)
        {
            RscSYS.Show(en, cn);
        }
    }
}
