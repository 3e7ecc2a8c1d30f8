namespace GPU
{
    /// <summary>
    /// Work handed to the native rendering plug-in. It completes when the plug-in's render event
    /// has carried it out.
    /// </summary>
    public abstract class Request
    {
        protected readonly RustNative.Graphics.Request native;

        protected Request(RustNative.Graphics.Request native)
        {
            this.native = native;
        }

        public bool Completed => native.Status != RustNative.Graphics.Status.Pending;
        public bool Succeeded => native.Status == RustNative.Graphics.Status.Succeeded;
        public bool Failed => native.Status == RustNative.Graphics.Status.Failed;
    }
}
