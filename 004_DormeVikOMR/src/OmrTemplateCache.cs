/*
 * Returns templates keyed by the hash the web service reports for a barcode, and fetches a
 * template only the first time its hash is seen.
 */
using System.Collections.Generic;
using DormeVik.OMR.Analysis;

namespace DormeVik.OMR
{
    public class OmrTemplateCache : IOmrTemplateCache
    {
        private readonly OmrScanner _omrScanner;
        private readonly Dictionary<string, OmrTemplate> _cache;
        public OmrTemplateCache(OmrScanner omrScanner)
        {
            _omrScanner = omrScanner;
            _cache = new Dictionary<string, OmrTemplate>();
        }

        public OmrTemplate GetTemplate(string hexBarcode)
        {
            // The hash lookup runs on every call, outside the lock. The template fetch runs inside
            // the lock, so concurrent callers wait for it, and entries are never removed.
            string hash = _omrScanner.WebService.GetTemplateHash(hexBarcode);
            lock(_cache)
            {
                if (!_cache.ContainsKey(hash))
                {
                    OmrTemplate template = _omrScanner.WebService.GetTemplate(hexBarcode);
                    _cache[hash] = template;
                }
                return _cache[hash];
            }
        }


    }
}
