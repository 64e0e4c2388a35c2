/*
 * Keeps one render texture per layout id (0, 1 and 2) holding a screenshot of the location; after
 * a copy, two ids share one texture instead of copying pixels. A texture no longer used by any id
 * goes into a pool, and a later save for a shared id takes one from there so it stops overwriting
 * the other id's picture. Init has to run first, since the other methods index the map by id.
 */
using System;
using System.Collections.Generic;
using Injection;
using Locations;
using Locations.Managers;
using UnityEngine;

namespace Supports
{

    public class PreviewIconHelper : IDisposable
    {
        /// <summary>
        /// Width-to-height ratio of each icon.
        /// </summary>
        private const float RatioIcon = 1.05f;
        [Inject]
        private LocationModel _locationModel;
        private bool _initialized;
        private readonly Dictionary<int, RenderTexture> _icons = new Dictionary<int, RenderTexture>();
        private List<RenderTexture> _pool = new List<RenderTexture>();

        public void Init()
        {
            if(_initialized){
                return;
            }
            _initialized = true;
            _icons.Add(0, CreateTexture());
            _icons.Add(1, CreateTexture());
            _icons.Add(2, CreateTexture());
        }

        /// <summary>
        /// sameCount counts the ids using this id's texture, including this id. Example: after
        /// CopyLayout(1, 2), saving 2 takes a pooled texture if one exists; otherwise it draws into
        /// the shared texture and changes both icons.
        /// </summary>
        public void SaveLayouts(int baseId)
        {
            int sameCount = 0;
            foreach (var texture in _icons.Values)
            {
                if(texture == _icons[baseId]){
                    sameCount++;
                }
            }
            if(_pool.Count > 0 && sameCount > 1){
                RenderTexture texture = _pool[0];
                _pool.RemoveAt(0);
                _icons[baseId] = texture;
                _locationModel.Current.Get<LocationScreenShotMaker>().TakeScreenShot(texture);
            }else{
                _locationModel.Current.Get<LocationScreenShotMaker>().TakeScreenShot(_icons[baseId]);
            }
        }

        /// <summary>
        /// Before the target takes the source's texture, its own texture is pooled if no other id
        /// uses it, so it can be reused later.
        /// </summary>
        public void CopyLayout(int from, int to)
        {
            int sameCount = 0;
            foreach (var texture in _icons.Values)
            {
                if(texture == _icons[to]){
                    sameCount++;
                }
            }
            if(!_pool.Contains(_icons[to]) && sameCount == 1){
                _pool.Add(_icons[to]);
            }
            _icons[to] = _icons[from];
        }

        public RenderTexture GetRenderTexture(int baseId)
        {
            return _icons[baseId];
        }

        public void Dispose()
        {
        }

        private RenderTexture CreateTexture()
        {
            // Height is two thirds of the screen height; e.g. a 1080-pixel screen gives 720 high
            // by 756 wide, with a 24-bit depth buffer.
            int height = (int)(Screen.height / 1.5f);
            int width = (int)(height * RatioIcon);
            return new RenderTexture(width, height, 24);
        }
    }
}
