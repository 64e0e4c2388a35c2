/*
 * Mobile texture compression formats, Generic at 0 to ASTC at 6.
 */
namespace Pirates {
	public enum MobileTextureSubtarget{
		Generic,
		DXT,
		PVRTC,
		ATC,
		ETC,
		ETC2,
		ASTC
	};
}
