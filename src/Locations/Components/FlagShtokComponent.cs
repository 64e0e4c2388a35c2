/*
 * Shows or hides a flagpole and decides which of its decorative meshes are visible from a gerb
 * key. A missing key or a missing render manager hides the object. Otherwise the key goes to the
 * render manager, and two of its underscore-separated parts choose one of three barbell meshes and
 * either the front skull or the front rope.
 */
using Injection;
using Pirates.Managers;
using UnityEngine;

/// <summary>
/// Компонент флагштока
/// </summary>
namespace Locations.Components
{
    public class FlagShtokComponent : MonoBehaviour
    {
        /// <summary>
        /// Штанга
        /// </summary>
        [SerializeField]
        private MeshRenderer _barbell_01;

        /// <summary>
        /// Штанга
        /// </summary>
        [SerializeField]
        private MeshRenderer _barbell_02;

        /// <summary>
        /// Штанга
        /// </summary>
        [SerializeField]
        private MeshRenderer _barbell_03;

        /// <summary>
        /// Передний череп
        /// </summary>
        [SerializeField]
        private MeshRenderer _frontSkull;

        /// <summary>
        /// Передняя веревка
        /// </summary>
        [SerializeField]
        private MeshRenderer _frontRope;

        /// <summary>
        /// Отрисовщик герба
        /// </summary>
        [Inject]
        private GerbRenderManager _gerbRenderManager;

        #region Public

        #region Unity

        public void Awake()
        {
            // Starts hidden. Only ClanGerbChange with a non-null key and an injected render
            // manager makes the flagpole visible.
            gameObject.SetActive(false);
        }

        #endregion

        /// <summary>
        /// Меняем герб на флагштоке
        /// </summary>
        /// <param name="gerbKey">Ключ герба</param>
        public void ClanGerbChange(string gerbKey)
        {
            if (gerbKey == null || _gerbRenderManager == null)
            {
                gameObject.SetActive(false);
                return;
            }
            gameObject.SetActive(true);
            _gerbRenderManager.SetGerbValue(gerbKey);
            // All five renderers are reset first. A key with another layout, or with values
            // outside 0 to 5, therefore leaves all of them hidden.
            _barbell_01.enabled = false;
            _barbell_02.enabled = false;
            _barbell_03.enabled = false;
            _frontSkull.enabled = false;
            _frontRope.enabled = false;

            var cmp = gerbKey.Split(new[] { '_' });

            // The key must split into exactly seven parts on '_'. Otherwise the object stays
            // visible with all five meshes hidden. int.Parse throws if the fourth or fifth part is
            // not an integer.
            if (cmp.Length != 7)
            {
                return;
            }

            int bID = int.Parse(cmp[3]);
            int rID = int.Parse(cmp[4]);

            // Values work in pairs: bID 3 enables only _barbell_02, and rID 4 enables only
            // _frontSkull.
            if (bID == 0 || bID == 1)
            {
                _barbell_01.enabled = true;
            }
            if (bID == 2 || bID == 3)
            {
                _barbell_02.enabled = true;
            }
            if (bID == 4 || bID == 5)
            {
                _barbell_03.enabled = true;
            }

            if (rID == 0 || rID == 2 || rID == 4)
            {
                _frontSkull.enabled = true;
            }
            if (rID == 1 || rID == 3 || rID == 5)
            {
                _frontRope.enabled = true;
            }
        }

        #endregion
    }
}
