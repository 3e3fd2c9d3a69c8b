/*
 * Game state asset for painting graffiti. Entering it checks the bag for a spray item, finds the
 * GraffitiPainter under the player's current position anchor, shows the graffiti UI and registers
 * UI input. Each update moves a normalized cursor by stick or pointer and passes it, along with
 * the trigger or click amount, to the painter. Leaving unregisters input, restores the follow
 * camera, consumes a spray if any color was used, and broadcasts finishedPaintingEvent if anything
 * was painted. The day-end time event forces a switch to the faint animation state.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using MelroTia.Dialogues;
using System.Collections.Generic;
using System;

[CreateAssetMenu(menuName = "Game States/Graffiti Painter")]
public class GameStateGraffitiPaint : GameStateBase, IGameEventListener
{
	/// <summary>
	/// Normalized cursor position; OnEnterImpl does not reset x and y, so the cursor resumes where
	/// it last was.
	/// </summary>
	[NonSerialized] public float x = 0.5f;
	[NonSerialized] public float y = 0.5f;
	public float moveSpeed = 0.1f;
	/// <summary>
	/// Gap kept from the top edge; the other three edges use the fixed margin.
	/// </summary>
	public float yTopMargin = 0.1f;
	public float speed = 0.1f;

	[SerializeField] DialogueEmotion posePaint;
	[SerializeField] GameEvent finishedPaintingEvent;

	[SerializeField] TimeEvent timeEventDayEnds;

	GraffitiPainter painter;
	UIGrafiti uiGrafiti;
	public UIGrafiti uiGrafitiPrefab;

	public GraffitiItemColors[] sprayColors;

	const float margin = 0.1f;
	private int currenColor = 0;

	bool hasPainted = false;

	List<Color> currentColors;

	/// <summary>
	/// Colors painted with during this visit; on exit, only whether the list is empty decides
	/// whether a spray is consumed.
	/// </summary>
	List<Color> usedColors;

	LayerMask mask;

	/// <summary>
	/// Previous cursor position; after each update it equals the clamped (x, y).
	/// </summary>
	Vector2 lastPos;

	Vector2 currentDirection;

	public override void OnEnterImpl()
	{
		mask = LayerMask.GetMask("Graffiti");

		timeEventDayEnds.AddListener(this);

		hasPainted = false;
		uiGrafiti = null;

		ManagerSingleton<UIManager>.get.HideHUD();
		ManagerSingleton<InputManager>.get.EnableActionMap(InputManager.inputs.UI);
		ManagerSingleton<InputManager>.get.RegisterInputAction(InputManager.inputs.UI.Cancel, OnCancel);
		ManagerSingleton<InputManager>.get.RegisterInputAction(InputManager.inputs.UI.LeftShoulder, OnColorLeft);
		ManagerSingleton<InputManager>.get.RegisterInputAction(InputManager.inputs.UI.RightShoulder, OnColorRight);


		// Owning any one spray item in the bag unlocks every configured color, not only the owned
		// ones.
		var inventory = ManagerSingleton<DataManager>.get.inventory.GetInventory(InventorySpace.Bag);
		usedColors = new List<Color>();
		currentColors = new List<Color>();
		bool hadColor = false;
		for (int i = 0; i < inventory.Count; i++)
		{
			for (int j = 0; j < sprayColors.Length; j++)
			{
				if (new ItemID(inventory[i].id_item) == sprayColors[j].sprayId)
				{
					hadColor = true;
					break;
				}
			}
		}

		if(hadColor)
		{
			for (int j = 0; j < sprayColors.Length; j++)
			{
				currentColors.Add(sprayColors[j].itemColor);
			}
		}

		// Painting needs both a position anchor with a GraffitiPainter beneath it and at least one
		// color.
		if (ManagerSingleton<PlayerManager>.get.CharacterBase.currentPositionAnchor != null && currentColors.Count > 0)
		{
			painter = ManagerSingleton<PlayerManager>.get.CharacterBase.currentPositionAnchor.GetComponentInChildren<GraffitiPainter>();
			if (painter == null)
			{
				// Falls back to idle before the UI is shown, so uiGrafiti stays null and
				// OnExitImpl does not hide a screen.
				ManagerSingleton<GameStateManager>.get.ChangeGameState("GameStateIdle");
				return;
			}

			currenColor = 0;
			painter.SetColor(currentColors[currenColor]);
		}
		else
		{
			// Error notification that expires one time unit from now, then a return to idle.
			ManagerSingleton<NotificationManager>.get.AddNotification(new DB.Notification()
			{
				expiry_date = ManagerSingleton<TimeManager>.get.Time.Value + 1f,
				extra_data = string.Empty,
				notification_queue = NotificationQueueType.GameError,
				text = LocaleManager.getLiteral("_error_no_graffiti_paint"),
			});
			
			ManagerSingleton<GameStateManager>.get.ChangeGameState("GameStateIdle");
			return;
		}

		ManagerSingleton<UIManager>.get.ShowScreen(uiGrafitiPrefab);
		// Relies on ShowScreen making the new screen the UIManager's currentScreen.
		uiGrafiti = ((UIGrafiti)ManagerSingleton<UIManager>.get.currentScreen);
		Color[] colors = currentColors.ToArray();
        
		uiGrafiti.SetColors(colors);

		ManagerSingleton<PlayerManager>.get.CharacterBase.PlayEmotion(posePaint);
	}

	/// <summary>
	/// Selects a color by index; SetColor clamps it into range.
	/// </summary>
	public void SetSelectedColor(int index)
	{
		currenColor = index;

		SetColor();
	}

	void OnColorLeft(InputAction.CallbackContext obj)
	{
		currenColor--;
		SetColor();
	}

	void OnColorRight(InputAction.CallbackContext obj)
	{
		currenColor++;
		SetColor();
	}

	/// <summary>
	/// Clamps instead of wrapping, so pressing left on the first color stays at 0; then updates the
	/// painter's brush and the UI highlight.
	/// </summary>
	void SetColor()
	{

		currenColor = Mathf.Clamp(currenColor, 0, currentColors.Count - 1);
		painter.SetColor(currentColors[currenColor]);
		uiGrafiti.SetSelectedIndex(currenColor);
	}

	public override void OnExitImpl()
	{
		if (uiGrafiti != null)
		{
			ManagerSingleton<UIManager>.get.HideScreen();
		}

		timeEventDayEnds.RemoveListener(this);

		ManagerSingleton<InputManager>.get.RemoveInputAction(InputManager.inputs.UI.Cancel, OnCancel);
		ManagerSingleton<InputManager>.get.RemoveInputAction(InputManager.inputs.UI.LeftShoulder, OnColorLeft);
		ManagerSingleton<InputManager>.get.RemoveInputAction(InputManager.inputs.UI.RightShoulder, OnColorRight);

		CameraManager.get.ClearTempCameras();
		CameraManager.get.EnableCamera(CameraType.FollowCam, ManagerSingleton<PlayerManager>.get.Player.transform, ManagerSingleton<PlayerManager>.get.Player.transform);

		// Sprays are consumed before finishedPaintingEvent is broadcast.
		RemoveUsedSprays();

		if (hasPainted && finishedPaintingEvent != null)
		{
			finishedPaintingEvent.Broadcast();
		}
	}

	private void OnCancel(InputAction.CallbackContext obj)
	{
		ManagerSingleton<GameStateManager>.get.ChangeGameState("GameStateIdle");
	}

	public override void OnUpdateImpl()
	{
		if (painter)
		{
			Vector2 move = InputManager.inputs.UI.Move.ReadValue<Vector2>();

			// Stick input moves the cursor by moveSpeed screen fractions per second; at full right
			// with 0.1, x grows by 0.1 each second.
			x += move.x * moveSpeed * Time.deltaTime;
			y += move.y * moveSpeed * Time.deltaTime;

			x = Mathf.Clamp(x, margin, 1 - margin);
			y = Mathf.Clamp(y, margin, 1 - yTopMargin);

			// direction + lastPos equals (x, y), so x and y keep their clamped values;
			// currentDirection only eases toward the latest step.
			Vector2 direction = new Vector2(x, y) - lastPos;
			currentDirection = Vector2.Lerp(currentDirection, direction, speed * Time.deltaTime);
			lastPos = direction + lastPos;
			x = lastPos.x;
			y = lastPos.y;

			float click = 0;
			// Without an active controller, the pointer position replaces the stick-driven cursor
			// and the click value is used; with a controller, the right trigger amount is used.
			if (ManagerSingleton<InputManager>.get != null && !ManagerSingleton<InputManager>.get.ControllerActive)
			{
				click = Mathf.Abs(InputManager.inputs.UI.Click.ReadValue<float>());
				Vector2 pos = InputManager.inputs.UI.Point.ReadValue<Vector2>();
				// Pointer pixels become screen fractions; 960 on a 1920-wide screen gives x = 0.5,
				// and then the same margins apply.
				x = pos.x / Screen.width;
				y = pos.y / Screen.height;

				x = Mathf.Clamp(x, margin, 1 - margin);
				y = Mathf.Clamp(y, margin, 1 - yTopMargin);
			}
			else
			{
				click = Mathf.Abs(InputManager.inputs.UI.RightTrigger.ReadValue<float>());
			}

			if (click > 0)
			{
				hasPainted = true;

				// Each color is recorded once.
				if (!usedColors.Exists(x => x == currentColors[currenColor]))
				{
					usedColors.Add(currentColors[currenColor]);
				}
			}

			// The painter gets the cursor even when nothing is pressed, so its cursor quad follows
			// the input.
			painter.UpdatePos(x, y, click);
		}
	}

	/// <summary>
	/// Consumes one unit of the first spray item found in the bag, whichever colors were used, then
	/// stops; the removal itself happens in the LoadItem callback.
	/// </summary>
	private void RemoveUsedSprays()
	{
		if (usedColors.Count == 0)
			return;

		var inventory = ManagerSingleton<DataManager>.get.inventory.GetInventory(InventorySpace.Bag);
		for (int i = 0; i < inventory.Count; i++)
		{
			for (int j = 0; j < sprayColors.Length; j++)
			{
				if (new ItemID(inventory[i].id_item) == sprayColors[j].sprayId)
				{
					ManagerSingleton<DataManager>.get.inventory.GetItemInventory(sprayColors[j].sprayId, InventorySpace.Bag)
						.LoadItem((spray) =>
						{
							if (spray != null)
							{
								ManagerSingleton<DataManager>.get.inventory.RemoveItem(spray, InventorySpace.Bag, 1, true);
							}
						});
					return;
				}
			}
		}
	}

	public void OnBroadcast(GameEventData data)
	{
		// The day ending mid-session sends the player to the faint animation state.
		if (data.GetEvent() == timeEventDayEnds)
		{
			ManagerSingleton<GameStateManager>.get.ChangeGameState("GameStatePlayAnimFaint");
		}
	}

	public string GetObjectName()
	{
		return this.name;
	}

}
