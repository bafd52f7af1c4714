using UnityEngine;
using System.Collections.Generic;

/*
 * Deck contains all of the players' cards.
 */
public class Deck
{
    private readonly Dictionary<string, Sprite> cards;
    private static Deck deck;

    private readonly CardType[] cardTypesForSpawning = new CardType[]{ CardType.Attack, CardType.Gold, CardType.Potion };
    /// <summary>
    /// Private so only Instance can build it; all sprites in the atlas load once, keyed by name.
    /// </summary>
    private Deck()
    {
        this.cards = new Dictionary<string, Sprite>();
        Sprite[] sprites = Resources.LoadAll<Sprite>( "atlas" );
        foreach ( Sprite sprite in sprites )
        {
            // Two sprites with the same name make Add throw and stop the build.
            this.cards.Add( sprite.name, sprite );
        }
    }

    // Here's the portion that makes this a singleton
    public static Deck Instance 
    {
        get {
            if ( deck == null ) 
            {
                deck = new Deck();
            }
            return deck;
        }
    }

    // Returns the sprite with the specified name.
    // Sprite will be null if no sprite by that name exists.
    public Sprite GetSprite( string cardName )
    {
        if ( this.cards.ContainsKey( cardName ) )
        {
            return this.cards[ cardName ];
        }
        else
        {
            Debug.LogError( "Deck doesn't contain card " + cardName );
            return null;
        }
    }

    // Grabs the sprite for the card type / value combo
    public Sprite GetSprite( CardType cardType, int cardValue )
    {
        // Sprite names follow "type_value", built from the card type string and the number.
        return GetSprite( Card.CardTypeToSpriteString( cardType ) + "_" + cardValue.ToString() );
    }

    // Randomly picks a type for spawning (skips Players because that isn't a good idea)
    public CardType GetRandomTypeForSpawning()
    {
        // Only attack, gold and potion cards are picked here.
        return cardTypesForSpawning[Random.Range( 0, cardTypesForSpawning.Length )];
    }
}
