// Stand-in for the Rewired input plug-in (the input device): one Player per id, whose sticks and
// buttons the host (the start) and the tests set through SetAxis and SetButton.
using System.Collections.Generic;

namespace Rewired
{
	public static class ReInput
	{
		public static readonly PlayerList players = new PlayerList();

		public class PlayerList
		{
			Dictionary<int, Player> byId = new Dictionary<int, Player>();

			public Player GetPlayer (int playerId)
			{
				if (!byId.ContainsKey(playerId))
				{
					byId[playerId] = new Player();
				}
				return byId[playerId];
			}
		}
	}

	public class Player
	{
		Dictionary<string, float> axes = new Dictionary<string, float>();
		Dictionary<string, bool> buttons = new Dictionary<string, bool>();
		HashSet<string> pressed = new HashSet<string>();

		public float GetAxis (string actionName)
		{
			return axes.GetValueOrDefault(actionName);
		}

		public bool GetButton (string actionName)
		{
			return buttons.GetValueOrDefault(actionName);
		}

		/// <summary>True once for each press.</summary>
		public bool GetButtonDown (string actionName)
		{
			return pressed.Remove(actionName);
		}

		public void SetAxis (string actionName, float value)
		{
			axes[actionName] = value;
		}

		public void SetButton (string actionName, bool down)
		{
			if (down && !GetButton(actionName))
			{
				pressed.Add(actionName);
			}
			buttons[actionName] = down;
		}
	}
}
