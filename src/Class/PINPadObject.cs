namespace EvviZo.Class
{
    public static class PINPadObject
    {
        /// <summary>
        /// The driver of the configured pad.
        /// </summary>
        public static Interface.IPINPad CreatePinpadObj(CTEConfig configObj, Tags tagsObj)
        {
            return new CommandObject(configObj, tagsObj);
        }
    }
}
