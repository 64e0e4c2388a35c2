/*
 * Picks a quality level once at startup from system memory and the longest screen side. It sets
 * Unity's master texture limit to match the chosen level. CHANGE listeners are notified each time
 * Quality is assigned.
 */
using System;
using Managers;
using UnityEngine;
namespace Pirates.Managers {
    /// <summary>
    /// Calculate Quality of context.
    /// Quality is a perfomance of application.
    /// </summary>
    public class QualityManager : Manager {
        public enum QualityLevel {
            Low = 100,
            Medium = 200,
            Hight = 300
        }

        /// <summary>
        /// When Quality level has been changed.
        /// </summary>
        public event Action<QualityLevel> CHANGE {
            add {
                _changeListener.Add(value);
            }
            remove {
                _changeListener.Remove(value);
            }
        }

        private QualityLevel _quality;

        // When Quality -> change
        private readonly OneListener<QualityLevel> _changeListener = new OneListener<QualityLevel>();

        // Set Hight.
        private QualityLevel _defaultQuality = QualityLevel.Hight;

        /// <summary>
        /// First time quelity will be calculate here
        /// </summary>
        protected override void Initialize() {
            // A non-positive memory reading falls back to the default High level without changing
            // the texture limit.
            if (SystemInfo.systemMemorySize > 0) {
                // Taking the longest side makes the check independent of orientation.
                int res = Math.Max(Screen.width, Screen.height);
                // Memory is reported in megabytes; at 750 or less, textures drop two mip levels,
                // to a quarter of their resolution.
                if (SystemInfo.systemMemorySize <= 750) {
                    QualitySettings.masterTextureLimit = 2;
                    Quality = QualityLevel.Low;
                } else if ((SystemInfo.systemMemorySize <= 1024 && (Application.platform != RuntimePlatform.IPhonePlayer ||
                                                                    res < 1136))
                    || (res <= 1280 && Application.platform != RuntimePlatform.IPhonePlayer)) {

                    // Medium covers up to 1024 MB on non-iPhone devices, or on iPhones whose
                    // longest side is under 1136, plus any non-iPhone whose longest side is 1280
                    // or less. For example, an Android device with 2048 MB and a 1280x720 screen
                    // lands here. An iPhone with 1024 MB and a 1136 side goes to High.
                    QualitySettings.masterTextureLimit = 1;
                    Quality = QualityLevel.Medium;
                } else {
                    QualitySettings.masterTextureLimit = 0;
                    Quality = QualityLevel.Hight;
                }
            } else {
                Quality = _defaultQuality;
            }
        }

        /// <summary>
        /// Shortcut to QualitySttings.Quality
        /// </summary>
        /// <value>The quality.</value>
        public QualityLevel Quality {
            get {
                return _quality;
            }
            set {
                // Listeners run on every assignment, even when the level has not changed.
                _quality = value;
                _changeListener.Invoke(_quality);
            }
        }

        public override void Dispose() {
            // Drops every CHANGE subscriber.
            _changeListener.RemoveAll();
        }
    }
}
