// Stand-in for the Universal Image Loader binding (Com.Nostra13.Universalimageloader.Core): display options. No image
// is loaded, so the options are accepted and not kept.
using Android.Graphics;

namespace Com.Nostra13.Universalimageloader.Core
{
    public class DisplayImageOptions
    {
        public class Builder
        {
            public Builder ShowImageOnLoading(int imageRes) => this;

            public Builder ShowImageForEmptyUri(int imageRes) => this;

            public Builder ShowImageOnFail(int imageRes) => this;

            public Builder CacheInMemory(bool cacheInMemory) => this;

            public Builder CacheOnDisk(bool cacheOnDisk) => this;

            public Builder ConsiderExifParams(bool considerExifParams) => this;

            public Builder BitmapConfig(Bitmap.Config bitmapConfig) => this;

            public DisplayImageOptions Build() => new DisplayImageOptions();
        }
    }
}
