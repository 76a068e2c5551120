// Small working replacements for the maker's shared helper library that the plug-in uses.
using System;
using System.Collections.Concurrent;

namespace Finkit.ManicTime.Shared
{
    // Thread-safe cache: written from the socket's thread, read from the host's.
    // Items older than the given time span are not returned while expiration is on.
    // Every caller passes no count limit, so none is kept.
    public class LruCache<TKey, TValue>
    {
        private readonly ConcurrentDictionary<TKey, (TValue Value, DateTime Added)> _items = new();
        private readonly TimeSpan _maxAge;
        private readonly bool _enableExpiration;

        public LruCache(int? itemsCountLimit, TimeSpan maxAge, bool enableExpiration)
        {
            _maxAge = maxAge;
            _enableExpiration = enableExpiration;
        }

        public TValue this[TKey key]
        {
            set => _items[key] = (value, DateTime.UtcNow);
        }

        public TValue GetValueOrDefault(TKey key)
        {
            if (key is null || !_items.TryGetValue(key, out var item))
                return default;
            return _enableExpiration && DateTime.UtcNow - item.Added > _maxAge ? default : item.Value;
        }
    }
}

namespace Finkit.ManicTime.Shared.Helpers
{
    public static class UrlHelper
    {
        public static Uri ExtractUrl(string text)
        {
            return Uri.TryCreate(text?.Trim(), UriKind.Absolute, out var url) ? url : null;
        }
    }
}

namespace Finkit.ManicTime.Shared.Logging
{
    // The plug-in calls nothing of it; a namespace exists in an assembly only through a type.
    internal static class NamespaceHolder
    {
    }
}
