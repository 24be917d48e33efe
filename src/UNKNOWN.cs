namespace PelviVio
{
    /// <summary>
    /// A device of a type the program does not know: it has no registers, so nothing is polled,
    /// shown, written, drawn or logged for it.
    /// </summary>
    class UNKNOWN : DEVICE
    {
        public UNKNOWN(DEVICE_STRUCT dev) : this(dev, null)
        {
        }

        public UNKNOWN(DEVICE_STRUCT dev, DEVICE parent) : base(dev, parent)
        {
            mbRegMap = new ushort[0];
            mbPolls = new MB_POLL_PARAM[0];
        }

        protected override void UpdateVars() { }
        public override void VarButtonClicked(DEV_VARS.VAR_ID varId, int sensNum) { }
        public override void UpdateGraph() { }
        public override void GraphLog(string fileName) { }
    }
}
