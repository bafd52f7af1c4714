using UnityEngine;

/// <summary>
/// A card on the board or in an action queue: a type, a value and the sprite that shows them. Board
/// cards also know the grid point that holds them.
/// </summary>
public class Card : MonoBehaviour
{
	private CardType type = CardType._None;
	private int value;
	private GridPoint gridPoint;
	private SpriteRenderer spriteRenderer;

	public CardType Type { get { return type; } }

	public int Value { get { return value; } }

	void Awake()
	{
		spriteRenderer = GetComponent<SpriteRenderer>();
	}

	public void SetCard(CardType newType, int newValue, Sprite sprite)
	{
		type = newType;
		value = newValue;
		spriteRenderer.sprite = sprite;
	}

	public bool IsSet()
	{
		return type != CardType._None;
	}

	public void Unset()
	{
		type = CardType._None;
		value = 0;
	}

	public void UnsetSprite()
	{
		spriteRenderer.sprite = null;
	}

	public void SetGridPoint(GridPoint point)
	{
		gridPoint = point;
	}

	public GridPoint GetGridPoint()
	{
		return gridPoint;
	}

	/// <summary>
	/// Swallows an equal card: the value doubles. Reaching 8, 16 or 32 earns that card achievement.
	/// </summary>
	public void MergeCard(Card other)
	{
		value *= 2;
		spriteRenderer.sprite = Deck.Instance.GetSprite(type, value);
		
		SNSGooglePlay googlePlay = GameObject.FindGameObjectWithTag("SNSGooglePlay").GetComponent<SNSGooglePlay>();
		switch (value) {
		case 8:
			googlePlay.DoAchievement(SNSAchievement.Card8);
			break;
		case 16:
			googlePlay.DoAchievement(SNSAchievement.Card16);
			break;
		case 32:
			googlePlay.DoAchievement(SNSAchievement.Card32);
			break;
		}
	}

	/// <summary>
	/// The swallowed card leaves the board while it slides into the other card's cell.
	/// </summary>
	public void PrepareToBeMergedAndDestroyed()
	{
		gridPoint = null;
		Unset();
	}

	/// <summary>
	/// Sprite names are this prefix, an underscore and the value, e.g. "attack_2".
	/// </summary>
	public static string CardTypeToSpriteString(CardType cardType)
	{
		return cardType.ToString().ToLower();
	}

	/// <summary>
	/// The base value of a card is its value squared: 1, 2, 4, 8 give 1, 4, 16, 64.
	/// </summary>
	public static int CalculateValue(int value)
	{
		return value * value;
	}
}
