using UnityEngine;
using System;
using Prime31.GoKitLite;

/// <summary>
/// Owns the 4x4 board of grid points and turns swipes (keys in Update) and card taps into moves and
/// queued combat actions. A slide that changes the board, or one on an empty board, spawns one new
/// card and ends the turn.
/// </summary>
public class GameController : MonoBehaviour
{
	private const int ROWS = 4;
	private const int COLUMNS = 4;
	private const float X_OFFSET = 1.333f;
	private const float Y_OFFSET = 1.668f;
 
	public GameObject cardPrefab;
 
	// Origin of the board is the top left hand corner.
	private Vector2 boardTopLeft = new Vector2(-2.0f, -2.829f);
 
	// Store a list of grid points so will know where each card should go.
	private GridPoint[,] board;
 
	// The number of cards to spawn to start the game.
	public int startCardAmt;
 
	// So we can see which row got moved for spawning new tiles.
	private System.Collections.Generic.List<int> movedRowsCols = new System.Collections.Generic.List<int>();
 
	// Keep track of the last move so we can spawn cards close to the edge of the swipe.
	private TouchEvent lastMove;
 
	public float shiftTime;
	
	CombatController combatController;
	
	void Start ()
	{
		InstantiateBoard();
		combatController= GetComponent<CombatController>();
		
		AudioController.PlayMusic("sns-combat");
	}
 
	// Update is called once per frame
	void Update ()
	{
		// Cleared before reading keys so that a tap, or input ignored while combat is busy,
		// doesn't replay the swipe sound left over from an earlier slide.
		successfulMove = false;

		if (Input.GetKeyDown(KeyCode.W) || Input.GetKeyDown(KeyCode.UpArrow))
		{
			HandleInput(TouchEvent.Up);
		}
		else if (Input.GetKeyDown(KeyCode.A) || Input.GetKeyDown(KeyCode.LeftArrow))
		{
			HandleInput(TouchEvent.Left);
		}
		else if (Input.GetKeyDown(KeyCode.S) || Input.GetKeyDown(KeyCode.DownArrow))
		{
			HandleInput(TouchEvent.Down);
		}
		else if (Input.GetKeyDown(KeyCode.D) || Input.GetKeyDown(KeyCode.RightArrow))
		{
			HandleInput(TouchEvent.Right);
		}
	}
 
	// Initialise the grid points and create the first starting positions for the cards.
	private void InstantiateBoard()
	{
		// Create a new array.
		board = new GridPoint[ROWS, COLUMNS];
 
		// Loop through the grid and initialise each one.
		for (int i = 0; i < ROWS; i ++)
		{
			for (int j= 0; j < COLUMNS; j ++)
			{
				// The first index steps along x and the second along y. So board[3,3] sits at (-2
				// + 3*1.333, -2.829 + 3*1.668) = (1.999, 2.175).
				float newX = boardTopLeft.x + (i * X_OFFSET);
				float newY = boardTopLeft.y + (j * Y_OFFSET);
				board[i, j] = new GridPoint(newX, newY);
			}
		}
		
		PrepareNewBoard();
	}
	
	/// <summary>
	/// startCardAmt must not exceed ROWS*COLUMNS (16). With every point filled, the retry loop
	/// below never finds a free slot and never ends.
	/// </summary>
	void PrepareNewBoard()
	{
		// Assign cards to random positions.
		for (int i = 0; i < startCardAmt; i ++)
		{
			// Find one that doesn't have a card already.
			bool foundEmptySlot = false;
			int emptyX = -1;
			int emptyY = -1;
			// Random retry: the number of tries grows as the board fills.
			while (!foundEmptySlot)
			{
				emptyX = UnityEngine.Random.Range(0, ROWS);
				emptyY = UnityEngine.Random.Range(0, COLUMNS);
 
				if (!board[emptyX, emptyY].HasCard())
				{
					foundEmptySlot = true;
				}
			}
			// NewOneValueCard already links the card to this point, so this links the same card
			// again.
			board[emptyX, emptyY].SetCard(NewOneValueCard(emptyX, emptyY));
		}	
	}
	
	/// <summary>
	/// Create a new card still with card value 1 and random colour assigned.
	/// </summary>
	/// <param name="x">Grid x position</param>
	/// <param name="y">Grid y position.</param>
	private Card NewOneValueCard(int x, int y)
	{
		// The card is taken from the pool at its target cell, then nudged back so the tween below
		// slides it in.
		GameObject go = ObjectPoolController.Instantiate(cardPrefab, board[x, y].Position, Quaternion.identity);
		// Offset the go so when we move it into position it does what we want.
		switch (lastMove)
		{
			case TouchEvent.Up: go.transform.Translate(-Vector2.up * 0.5f); break;
			case TouchEvent.Down: go.transform.Translate(Vector2.up * 0.5f); break;
			case TouchEvent.Left: go.transform.Translate(Vector2.right * 0.5f); break;
			case TouchEvent.Right: go.transform.Translate(-Vector2.right * 0.5f); break;
		}
		
		CardType type = Deck.Instance.GetRandomTypeForSpawning();
		Sprite sprite = Deck.Instance.GetSprite(Card.CardTypeToSpriteString(type)+"_1");	
		
		Card card = go.GetComponent<Card>();
		card.SetCard(type, 1, sprite);
		
		board[x, y].SetCard(go.GetComponent<Card>());
		// Move it into place.
		GoKitLite.instance.positionTo(go.transform, shiftTime, board[x, y].Position, 0.0f, GoKitLiteEasing.Quintic.EaseOut);
		
		return card;
	}
 
	// Reset the entire board including the card positions/values.
	public void ResetBoard()
	{
		for (int i = 0; i < ROWS; i ++)
		{
			for (int j= 0; j < COLUMNS; j ++)
			{
				// Only occupied points return an object to the pool; every reference is cleared
				// either way.
				if(board[i, j].HasCard())
					ObjectPoolController.Destroy(board[i, j].GetCard().gameObject);
				
				board[i, j].RemoveCardReference();
			}
		}
 
		// Restart the game.
		PrepareNewBoard();
    }
 
	// Handle a swipe input from the player.
	public void HandleInput(TouchEvent dir)
	{
		// Prevent user input if animating or combat in progress
		if (combatController != null && combatController.isBusy)
			return;
		
		// A tap must not overwrite lastMove, because the spawn edge and spawn offset follow the
		// last swipe.
		if (dir != TouchEvent.Tap)
			lastMove = dir;
 
		switch (dir)
		{
			// Handle the swiping up
			case TouchEvent.Up: SlideUp(); break;
			// Handle the swiping down
			case TouchEvent.Down: SlideDown(); break;
			// Handle the swiping left
			case TouchEvent.Left: SlideLeft(); break;
			// Handle the swiping right
			case TouchEvent.Right: SlideRight(); break;
		}
		
		// successfulMove is set by the slide methods, so only a slide that moved or merged a card
		// plays the sound.
		if(successfulMove)
			AudioController.Play("Swipe_05");
	}
	
	public void HandleCardTap(GameObject go)
	{
		// Prevent user input if animating or combat in progress
		if (combatController != null && combatController.isBusy)
			return;
		
		Card c = go.GetComponent<Card>();
		
		// The grid reference is cleared before the object goes back to the pool, so the board
		// never points at a pooled card. The hurt sound plays even when the object has no Card.
		if(c != null)
		{
			combatController.QueuePlayerAction(c);
			c.GetGridPoint().RemoveCardReference();
			ObjectPoolController.Destroy(go);
		}
		
		AudioController.Play("Hurt_03");
	}
	
	/// <summary>
	/// Moves the appropriate cards in row 1 across, in row 2 across, ect.
	/// Going from row 1 -> n and column n -> 1
	/// </summary>
	private void SlideUp()
	{
		// Up means +1 on the second index. The loop starts at j = 3 so cards nearest the
		// destination edge move first and free space for the ones behind them. Each card moves at
		// most one cell per swipe.
		bool moveOccurred = false;
		bool noCards = true;
 
		for (int j = COLUMNS - 1; j >= 0; j --)
		{
			for (int i = ROWS - 1; i >= 0; i --)
			{
				// Check to see if there is a card in this space.
				if (board[i, j].HasCard())
				{
					noCards = false;
					if (ShiftTile(i, j, 0, 1))
					{
						// The line index is stored once per moved card, so lines with several
						// moved cards are more likely to be picked for the spawn.
						movedRowsCols.Add(i);
						moveOccurred = true;
					}
				}
			}
		}
		
		successfulMove = moveOccurred;
 
		// A swipe that moves nothing on a non-empty board neither spawns a card nor ends the turn.
		if (moveOccurred || noCards)
			AddNewCard();
	}
 
	private void SlideDown()
	{
		bool moveOccurred = false;
		bool noCards = true;

		// Down means -1 on the second index, so j = 0 is handled first.
		for (int j = 0; j < COLUMNS; j ++)
		{
			for (int i = 0; i < ROWS; i ++)
			{
				// Check to see if there is a card in this space.
				if (board[i, j].HasCard())
				{
					noCards = false;
					if (ShiftTile(i, j, 0, -1))
					{
						movedRowsCols.Add(i);
						moveOccurred = true;
					}
				}
			}
		}
		
		successfulMove = moveOccurred;
 
		if (moveOccurred || noCards)
			AddNewCard();
	}
 
	private void SlideLeft()
	{
		bool moveOccurred = false;
		bool noCards = true;
 
		// Left means -1 on the first index, so i = 0 is handled first.
		for (int i = 0; i < ROWS; i ++)
		{
			for (int j = 0; j < COLUMNS; j ++)
			{
				// Check to see if there is a card in this space.
				if (board[i, j].HasCard())
				{
					noCards = false;
					if (ShiftTile(i, j, -1, 0))
					{
						movedRowsCols.Add(j);
						moveOccurred = true;
					}
				}
			}
		}
		
		successfulMove = moveOccurred;
 
		if (moveOccurred || noCards)
			AddNewCard();
	}
 
	private void SlideRight()
	{
		bool moveOccurred = false;
		bool noCards = true;

		// Right means +1 on the first index, so i = 3 is handled first.
		for (int i = ROWS - 1; i >= 0; i --)
		{
			for (int j = 0; j < COLUMNS; j ++)
			{
				// Check to see if there is a card in this space.
				if (board[i, j].HasCard())
				{
					noCards = false;
					if (ShiftTile(i, j, 1, 0))
					{
						movedRowsCols.Add(j);
						moveOccurred = true;
					}
				}
			}
		}
		
		successfulMove = moveOccurred;
 
		if (moveOccurred || noCards)
			AddNewCard();
	}
 
	/// <summary>
	/// Try and move the specified card if possible
	/// </summary>
	/// <param name="x">Grid x.</param>
	/// <param name="y">Grid y.</param>
	/// <param name="deltaX">Delta X to change grid x by, usually +-1.</param>
	/// <param name="deltaY">Delta Y to change grid y by, usually +-1.</param>
	/// <returns>True if the move happened.</returns>
	private bool ShiftTile(int x, int y, int deltaX, int deltaY)
 
	{
		bool moveOccurred = false;
 
		Card card = board[x, y].GetCard();
		// Find where it will move to.
		int nextX = x + deltaX;
		int nextY = y + deltaY;
 
		// Check that the new position is still on the grid.
		if (nextX >= 0 && nextX < ROWS && nextY >= 0 && nextY < COLUMNS)
		{
			if (!board[nextX, nextY].HasCard())
			{
				board[nextX, nextY].SetCard(card);
 
				board[x, y].RemoveCardReference();
 
				GoKitLite.instance.positionTo(card.transform, shiftTime, board[nextX, nextY].Position, 0.0f, GoKitLiteEasing.Quintic.EaseOut);
 
				moveOccurred = true;
			}
			else
			{
				// Check for combining the tiles based on colour / value.
				if ((board[nextX, nextY].GetCard().Type == board[x, y].GetCard().Type) && 
					(board[nextX, nextY].GetCard().Value == board[x, y].GetCard().Value))
				{
					// The merging card leaves the board at once, so later cards in the same sweep
					// can move into its old cell. Its object keeps tweening until
					// CardMergeComplete pools it.
					board[nextX, nextY].GetCard().MergeCard(card);	// Merge the card.
					board[x, y].RemoveCardReference();				// Remove merged card's old grid pointer
					card.PrepareToBeMergedAndDestroyed();			// Take care of dating everything on the popping card
					
					GoKitLite.instance.positionTo(card.transform, shiftTime, board[nextX ,nextY].Position, 0.0f, GoKitLiteEasing.Quintic.EaseOut).setCompletionHandler(CardMergeComplete);
					moveOccurred = true;
				}
			}
		}
 
		return moveOccurred;
	}
	
	/// <summary>
	/// Returns the merged card's object to the pool once it reaches the target cell.
	/// </summary>
	private void CardMergeComplete(Transform t)
	{
		ObjectPoolController.Destroy(t.gameObject);
	}
 
	private bool successfulMove;
	/// <summary>
	/// Add a new 1 value card in a random position.
	/// </summary>
	private void AddNewCard()
	{
		// Check that they actually moved something, otherwise spawn a new card on the current row.
		int spawnRowCol;
		// The list is empty only when the board had no cards. Then a line from 0 to 3 is chosen,
		// since Random.Range with ints excludes the maximum.
		if (movedRowsCols.Count > 0)
			spawnRowCol = movedRowsCols[UnityEngine.Random.Range(0, movedRowsCols.Count)];
		else
			spawnRowCol = UnityEngine.Random.Range(0, Mathf.Min(COLUMNS, ROWS)); 
 
		switch(lastMove)
		{
			// Each case spawns on the edge opposite to where cards slide, at the end of the chosen
			// line.
			case TouchEvent.Up: NewOneValueCard(spawnRowCol, 0); break;
			case TouchEvent.Down: NewOneValueCard(spawnRowCol, 3); break;
			case TouchEvent.Left: NewOneValueCard(3, spawnRowCol); break;
			case TouchEvent.Right: NewOneValueCard(0, spawnRowCol); break;
		}
 
		// Cleared so the next swipe picks only from its own moved lines.
		movedRowsCols.Clear();
		
		// Every spawn ends the turn; combat runs as a coroutine on this component.
		StartCoroutine( combatController.EndTurn(false) );
	}
}
