/*
 * Creates WPF BitmapImages for image URLs and caches each in a static dictionary keyed by URL,
 * width and height, so repeated requests share one object. An instance holds one URL, and its
 * indexer asks GetImage for a square image of the requested size.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media.Imaging;

namespace WTwitter.ViewModel.Utility {
    /// <summary>
    /// キャッシュが有効なBitmapImageを生成するクラス
    /// </summary>
    public class CachedBitmapImage {

        //ビットマップ格納キャッシュ
        static Dictionary<ImageData, BitmapImage> cache = new Dictionary<ImageData, BitmapImage>();

        string _url;

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="url">URL</param>
        public CachedBitmapImage(string url) {
            _url = url;
        }

        /// <summary>
        /// キャッシュして画像を取得する
        /// </summary>
        /// <param name="url">URL</param>
        /// <param name="width">横</param>
        /// <param name="height">高さ</param>
        /// <returns>画像</returns>
        public static BitmapImage GetImage(string url, int width, int height) {
            // Example: this[48] for a URL builds the key (URL, 48, 48); a later this[48] for the
            // same URL finds that key and returns the same BitmapImage, while this[24] creates and
            // caches a second one.
            var key = new ImageData { Url = url, Width = width, Height = height };
            //キャッシュを返す
            if (cache.ContainsKey(key)) { return cache[key]; }
            //キャッシュがない場合作成して返す
            var result = new BitmapImage();
            // Decoding at the requested pixel size keeps the stored bitmap at that size instead of
            // the source's full resolution.
            result.DecodePixelHeight = height;
            result.DecodePixelWidth = width;
            result.BeginInit();
            result.UriSource = new Uri(url);
            result.EndInit();
            //キャッシュする
            cache.Add(key, result);
            return result;
        }

        /// <summary>
        /// キャッシュされたBitmapを指定された大きさでの画像で返す
        /// </summary>
        /// <param name="size">大きさ</param>
        /// <returns>Bitmap</returns>
        public BitmapImage this[int size] {
            get {
                return GetImage(_url, size, size);
            }
        }

        class ImageData : IEquatable<ImageData> {
            public string Url { get; set; }
            public int Width { get; set; }
            public int Height { get; set; }

            public bool Equals(ImageData other) {
                return other.Url.Equals(Url) && other.Width == Width && other.Height == Height;
            }

            public override bool Equals(object obj) {
                if (obj == null || !(obj is ImageData)) { return false; }
                return Equals(obj as ImageData);
            }

            /// <summary>
            /// Summing means sizes (48, 32) and (32, 48) share a hash code; Equals still tells them
            /// apart, so only lookup speed is affected.
            /// </summary>
            public override int GetHashCode() {
                return Url.GetHashCode() + Width.GetHashCode() + Height.GetHashCode();
            }
        }
    }
}
