/*
 * Card kinds with explicit values declared out of numeric order: RESEARCH is 1, SKILL 2, MONSTER
 * 3.
 */
namespace Pirates.Types
{
    public enum CardType
    {
        UNDEFINED	 	= 0x00,
        MONSTER		 	= 0x03,
        SKILL		 	= 0x02,
        RESEARCH	 	= 0x01        
    }
}
