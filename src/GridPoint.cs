/*
 * A fixed board position that holds at most one card; SetCard also links the card back to this
 * point, while RemoveCardReference clears only this side.
 */
using UnityEngine;

public class GridPoint
{
    public GridPoint(float x, float y)
    {
        Position = new Vector2(x, y);
    }
 
    public Vector2 Position { get; private set; }
 
    private Card card;
 
    public Card GetCard() { return card; }
    public void SetCard(Card newCard) { card = newCard; newCard.SetGridPoint(this); }
    public bool HasCard() { return card != null; }
    public void RemoveCardReference() { card = null; }
 
    public override string ToString()
    {
        return Position.ToString();
    }
}
