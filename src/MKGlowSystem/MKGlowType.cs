namespace MKGlowSystem
{
    //Selective - включить или выключить Glow только для выбранных объектов (риползающий свет)
    //Fullscreen - полноэкранный glow, с автоматическим определением объектов для подсвечивания.
    public enum MKGlowType
    {
        /// <summary>
        /// Selective is 0, so the default value is Selective, not Fullscreen.
        /// </summary>
        Selective, Fullscreen
    }
}
