namespace SampleClassLibrary
{
	/// <summary>
	/// One slot of an action queue; an empty slot has type _None.
	/// </summary>
	public class QueuedAction
	{
		public CardType type = CardType._None;
		public int value;

		public bool IsSet()
		{
			return type != CardType._None;
		}
	}

	/// <summary>
	/// A fixed number of action slots. Slot 0 holds the base action after Init and ResetActions;
	/// queued actions fill the first empty slots, and they are popped in slot order.
	/// </summary>
	public class ActionQueue
	{
		private CardType baseType = CardType._None;
		private int baseValue;

		public QueuedAction[] actions { get; private set; } = new QueuedAction[0];

		public int totalActions { get { return actions.Length; } }

		public void Init(CardType baseType, int baseValue, int size)
		{
			this.baseType = baseType;
			this.baseValue = baseValue;
			actions = new QueuedAction[size];
			for (int i = 0; i < size; i++)
			{
				actions[i] = new QueuedAction();
			}
			ResetActions();
		}

		/// <summary>
		/// Empties every slot and puts the base action back into slot 0.
		/// </summary>
		public void ResetActions()
		{
			foreach (QueuedAction action in actions)
			{
				action.type = CardType._None;
				action.value = 0;
			}
			if (actions.Length > 0)
			{
				actions[0].type = baseType;
				actions[0].value = baseValue;
			}
		}

		/// <summary>
		/// position is the slot taken, or -1 when every slot is full.
		/// </summary>
		public void EnqueueAction(CardType type, int value, out int position)
		{
			position = -1;
			for (int i = 0; i < actions.Length; i++)
			{
				if (!actions[i].IsSet())
				{
					actions[i].type = type;
					actions[i].value = value;
					position = i;
					return;
				}
			}
		}

		public bool HasActions()
		{
			foreach (QueuedAction action in actions)
			{
				if (action.IsSet())
				{
					return true;
				}
			}
			return false;
		}

		public void PopAction(out CardType type, out int value)
		{
			type = CardType._None;
			value = 0;
			foreach (QueuedAction action in actions)
			{
				if (action.IsSet())
				{
					type = action.type;
					value = action.value;
					action.type = CardType._None;
					action.value = 0;
					return;
				}
			}
		}
	}
}
