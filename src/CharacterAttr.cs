// Contains the attributes that defines a character
// Together, they form the character's seed
public class CharacterAttr
{
	public CharSex			sex;			// 2 possibilities = 1b
	public CharSkinColor	skinColor;		// 3 possibilities = 2b (rounded to 2)
	public CharHairStyle	hairStyle;		// 4 possibilites = 2b
	public CharHairColor	hairColor;		// 5 possibilites = 3b
	public CharAccessory	accessory;		// 3 possibilities = 2b
	public CharGlasses		glasses;		// 4 possibilities = 2b
	public CharClothColor	clothColor;		// 9 possibilities = 4b
	/// <summary>
	/// Unique per live character within one factory. It also forms the GameObject name
	/// "Char&lt;seed&gt;".
	/// </summary>
	public long				seed;			// the character's seed
	
	public CharacterAttr() {
		sex = CharSex.Male;
		skinColor = CharSkinColor.White;
		hairStyle = CharHairStyle.Hair1;
		hairColor = CharHairColor.Black;
		accessory = CharAccessory.None;
		glasses = CharGlasses.None;
		clothColor = CharClothColor.Blue;
		seed = 0;
	}
}
