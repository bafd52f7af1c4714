/*
 * A puzzle tile with a random type and a number, shown through two text meshes. Awake starts it at
 * 1 with Sword, Heart or Gold chosen evenly, and two tiles may merge only when both type and
 * number match.
 */
using UnityEngine;

public class Tile : MonoBehaviour {

	public TextMesh tileNumberText;

	public TextMesh tileTypeText;

	public TileType tileType;

	public int tileNumber = 1;


	// Use this for initialization
	void Awake () {
	
		tileNumber = 1; //default number
		// The int overload of Random.Range excludes the upper bound, so this yields 0, 1 or 2.
		int randomType = Random.Range(0, 3);
		switch(randomType)
		{
		case 0:
			tileType = TileType.Sword;
			break;
		case 1:
			tileType = TileType.Heart;
			break;
		case 2:
			tileType = TileType.Gold;
			break;
		}

		SetTileGUI();
	}
	

	public void SetTileGUI()
	{
		switch(tileType)
		{
		case TileType.Heart:
			tileTypeText.text = "Heart";
			break;
		case TileType.Sword:
			tileTypeText.text = "Sword";
			break;
		case TileType.Gold:
			tileTypeText.text = "Gold";
			break;
		default:
			tileTypeText.text = "!Error!";
			break;
		}

		tileNumberText.text = tileNumber.ToString();
	}

	public bool CheckCompatibility(Tile other)
	{
		return (other.tileType == this.tileType && other.tileNumber == this.tileNumber);
	}

	public Tile AbsorbOtherTile(Tile other)
	{
		int newNumber = this.tileNumber + tileNumber;

		this.tileNumber = newNumber;

		SetTileGUI();

		// Only the other tile's GameObject is removed; this tile stays and is returned.
		Destroy(other.gameObject);

		return this;
	}

	public void DoTileAction()
	{
		switch(tileType)
		{
		case TileType.Heart:
			break;
		case TileType.Sword:
			break;
		case TileType.Gold:
			break;
		}

	}
}
