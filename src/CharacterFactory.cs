using UnityEngine;
using System.Collections.Generic;

// Creates random characters
// At start we must create a complete attribute, and assign the correct child objects so the seed makes sense
public class CharacterFactory : MonoBehaviour
{
	/// <summary>
	/// Holds seeds already handed out, so no two characters share an appearance or a name.
	/// </summary>
	protected List<long> knownSeeds;
	
	// Reference prefab
	public GameObject refChar;
	
	// Reference child objects
	public GameObject[] hairStyles = new GameObject[8];
	public GameObject[] clothes = new GameObject[2];
	public Material[] skins = new Material[6];
	public GameObject[] accessories = new GameObject[4];
	public GameObject[] glasses = new GameObject[3];
	
	// All the possible colors
	protected Color[] hairColors = new Color[]
	{
		new Color(0.1f, 0.09f, 0.08f), // BLACK
		new Color(0.38f, 0.31f, 0.24f), // BROWN
		new Color(0.89f, 0.8f, 0.29f), // BLONDE
		new Color(0.83f, 0.59f, 0.09f), // ORANGE
		new Color(0.83f, 0.80f, 0.76f), // GREY
	};
	protected Color[] clothesColors = new Color[]
	{
		new Color(0.2f, 0.23f, 0.66f), // BLUE
		new Color(0.31f, 0.58f, 0.13f), // GREEN
		new Color(0.92f, 0.65f, 0.64f), // PINK
		new Color(0.6f, 0.6f, 0.6f), // GREY
		new Color(0.85f, 0.82f, 0.07f), // YELLOW
		new Color(0.95f, 0.73f, 0.25f), // ORANGE
		new Color(0.92f, 0.16f, 0.58f), //PURPLE
		new Color(0.86f, 0.13f, 0.18f), // RED
		new Color(0.46f, 0.39f, 0.25f), //BROWN
	};
	
	// Use this for initialization
	void Start () {
		knownSeeds = new List<long>();
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	/// <summary>
	/// The Random.Range bounds must equal each enum's count, because the integer max is exclusive.
	/// </summary>
	protected CharacterAttr getNewAttr() {
		CharacterAttr attr = new CharacterAttr();

		attr.sex = (CharSex)Random.Range(0, 2);
		attr.skinColor = (CharSkinColor)Random.Range(0, 3);
		attr.hairStyle = (CharHairStyle)Random.Range(0, 4);
		attr.hairColor = (CharHairColor)Random.Range(0, 5);
		attr.accessory = (CharAccessory)Random.Range(0, 3);
		attr.glasses = (CharGlasses)Random.Range(0, 4);
		attr.clothColor = (CharClothColor)Random.Range(0, 9);
		
		// Each field is shifted past the previous field's bits. For example, Female (1) with hair
		// color Blonde (2) gives 1 | 2<<5 = 65.
		long seed = ((int)attr.sex) | ((int)attr.skinColor << 1)
					| ((int)attr.hairStyle << 3) | ((int)attr.hairColor << 5) 
					| ((int)attr.accessory << 8) | ((int)attr.glasses << 10) 
					| ((int)attr.clothColor << 12);
					
		attr.seed = seed;
		
		return attr;
	}

	// Create a new character and returns it
	public GameObject CreateCharacter()
	{
		// We create the new object based on the reference
		GameObject newChar = (GameObject)Instantiate(refChar);
		
		// We generate random attributes
		CharacterAttr newAttr = getNewAttr();
		
		// Rerolls until unseen. This loops forever once every combination has been used.
		while (knownSeeds.Contains(newAttr.seed)) {
			newAttr = getNewAttr();
		}
		
		knownSeeds.Add(newAttr.seed);
		
		// And finally customize the object using the attribute
		CustomizeChar(newChar, newAttr);

		return newChar;
	}
	
	// Modify the character object based on the attributes
	public void CustomizeChar(GameObject obj, CharacterAttr attr) {
		// Init the character
		Character charObj = obj.GetComponent<Character>();
		charObj.Init(attr);
		
		// Game.manageCharacterShot reads the seed back from this name by skipping the 4-character
		// "Char" prefix.
		obj.name = "Char" + attr.seed;
		
		// Init the position (no choice it's going to change)
		obj.transform.position = new Vector3(0f, 0f, 0f);
		
		// Setup it's skin depending on it's sex and skin color
		obj.renderer.material = skins[((int)attr.skinColor) + ((int)attr.sex) * 3];
		
		// We need the hair color before creating the rest of the obj
		Color hairColor = hairColors[(int)attr.hairColor];
		
		// Setup it's hair style based on it's sex and hair style
		int styleIndex = ((int)attr.hairStyle)+((int)attr.sex)*4;
		GameObject charStyle = (GameObject)Instantiate(hairStyles[styleIndex]);
		charStyle.name = "hair";
		charStyle.transform.parent = obj.transform;
		charStyle.renderer.material.color = hairColor;
		
		// We need the cloth color before creating the rest of the obj
		Color clothColor = clothesColors[(int)attr.clothColor];
		
		// Setup it's clothes based on it's sex
		GameObject clothesObj = (GameObject)Instantiate(clothes[(int)attr.sex]);
		clothesObj.name = "clothes";
		clothesObj.transform.parent = obj.transform;
		clothesObj.renderer.material.color = clothColor;
		
		// Setup it's accessory
		if (attr.accessory > 0) {
			if (attr.sex == CharSex.Male) {
				// Accessories are 2 per sex (values 1 and 2), so the index is accessory-1 + sex*2.
				// Male accessories take the hair color, female ones the cloth color.
				GameObject charAccessory = (GameObject)Instantiate(accessories[(int)attr.accessory-1+((int)attr.sex)*2]);
				charAccessory.name = "accessory";
				charAccessory.transform.parent = obj.transform;
				charAccessory.renderer.material.color = hairColor;
			} else {
				// Setup it's accessory
				GameObject charAccessory = (GameObject)Instantiate(accessories[(int)attr.accessory-1+((int)attr.sex)*2]);
				charAccessory.name = "accessory";
				charAccessory.transform.parent = obj.transform;
				charAccessory.renderer.material.color = clothColor;
			}
		}
		
		// Setup it's glasses
		if (attr.glasses > 0) {
			// Glasses None gets no object, so Regular to EyePatch map to indices 0 to 2.
			GameObject charGlasses = (GameObject)Instantiate(glasses[(int)attr.glasses-1]);
			charGlasses.name = "glasses";
			charGlasses.transform.parent = obj.transform;
		}
	}
}
