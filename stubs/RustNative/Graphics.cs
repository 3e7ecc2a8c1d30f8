// Stand-in for the native rendering plug-in (RustNative): it queues texture and copy requests and
// carries them out when the engine calls its render event function, as the plug-in does on the
// render thread.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;

namespace RustNative
{
    public static class Graphics
    {
        public enum Status { Pending, Succeeded, Failed }

        public sealed class Request
        {
            internal Func<Request, bool> work;

            public Status Status { get; internal set; }
            public Texture2D Texture { get; internal set; }
        }

        static readonly List<Request> pending = new List<Request>();

        public static Request CreateTexture(int width, int height, int mipCount, TextureFormat format, bool linear)
        {
            return Queue(request =>
            {
                if (width <= 0 || height <= 0) return false;
                request.Texture = new Texture2D(width, height, format, mipCount > 1, linear);
                return true;
            });
        }

        /// <summary>
        /// Copies width x height units, pixels or 4x4 blocks by each texture's format, from src to
        /// dst. It fails when the region lies outside either texture's level 0 or the two units
        /// differ in size.
        /// </summary>
        public static Request CopyRegion(Texture dst, int dstMip, int dstX, int dstY, Texture src, int srcMip, int srcX, int srcY, int width, int height)
        {
            return Queue(request =>
            {
                if (dstMip != 0 || srcMip != 0 || dst.bytesPerUnit != src.bytesPerUnit ||
                    !Holds(dst, dstX, dstY, width, height) || !Holds(src, srcX, srcY, width, height)) return false;
                for (int row = 0; row < height; row++)
                {
                    Buffer.BlockCopy(src.data, ((srcY + row) * src.columns + srcX) * src.bytesPerUnit,
                        dst.data, ((dstY + row) * dst.columns + dstX) * dst.bytesPerUnit, width * src.bytesPerUnit);
                }
                return true;
            });
        }

        public static unsafe IntPtr GetRenderEventFunc()
        {
            return (IntPtr)(delegate* unmanaged<int, void>)&OnRenderEvent;
        }

        static Request Queue(Func<Request, bool> work)
        {
            var request = new Request { work = work };
            pending.Add(request);
            return request;
        }

        static bool Holds(Texture texture, int x, int y, int width, int height)
        {
            return x >= 0 && y >= 0 && width >= 0 && height >= 0 && x + width <= texture.columns && y + height <= texture.rows;
        }

        [UnmanagedCallersOnly]
        static void OnRenderEvent(int eventId)
        {
            foreach (var request in pending)
            {
                request.Status = request.work(request) ? Status.Succeeded : Status.Failed;
            }
            pending.Clear();
        }
    }
}
