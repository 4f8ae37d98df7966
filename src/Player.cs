/*
 * Moves a 2D player from keyboard keys or four on-screen buttons, keeps it inside the camera view,
 * tilts its drawn child toward the horizontal direction and collects Item objects it touches.
 * Awake attaches a ButtonControl to each button. The nested ButtonControl writes the static
 * direction x and y that PlayerControl reads every unpaused frame. The static flag stopHandle
 * tells PlayerControl whether a button is held, so its direction is kept instead of cleared.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Player : MonoBehaviour {

	/// <summary>
	/// Set in Awake, so the last Player to wake becomes the shared instance.
	/// </summary>
	public static Player player = null;

	/// <summary>
	/// The inspector speed captured in Awake, restored whenever speeding is off.
	/// </summary>
	private float startSpeed;

	public GameObject playerDrawer;
	public GameObject shockWave;

	public GameObject pointerRight;
	public GameObject pointerLeft;
	public GameObject pointerUp;
	public GameObject pointerDown;
	private SpriteRenderer render;

	public Button btup;
	public Button btleft;
	public Button btright;
	public Button btdown;

	[Range(0, 10)]
	public float speed = 5;

	/// <summary>
	/// Screen pixels kept free at the top edge of the screen.
	/// </summary>
	private float yMinBorder = 40;

	public KeyCode up = KeyCode.W;
	public KeyCode down = KeyCode.S;
	public KeyCode left = KeyCode.A;
	public KeyCode right = KeyCode.D;

	/// <summary>
	/// Static so the nested ButtonControl can set the direction that PlayerControl applies.
	/// </summary>
	private static int x;
	private static int y;

	private float sx, sy;

	/// <summary>
	/// True while an on-screen button is pressed.
	/// </summary>
	public static bool stopHandle;

	bool changePos;

	private void Awake()
	{

		startSpeed = speed;

		//instance
		player = this;

		// Up and right push +1 on their axis, left and down push -1.
		ButtonControl ctrl = btup.gameObject.AddComponent<ButtonControl>();
		ctrl.hnd = ButtonControl.MHandle.Y;
		ctrl.val = 1;
		ctrl = btleft.gameObject.AddComponent<ButtonControl>();
		ctrl.hnd = ButtonControl.MHandle.X;
		ctrl.val = -1;
		ctrl = btright.gameObject.AddComponent<ButtonControl>();
		ctrl.hnd = ButtonControl.MHandle.X;
		ctrl.val = 1;
		ctrl = btdown.gameObject.AddComponent<ButtonControl>();
		ctrl.hnd = ButtonControl.MHandle.Y;
		ctrl.val = -1;
	}


	// Use this for initialization
	void Start () {
		render = GetComponent<SpriteRenderer>();

	}
	
	// Update is called once per frame
	void Update () {

		// While paused, neither movement nor speed changes happen.
		if (Pause.pause)
			return;

		//ЕСЛИ БЫСТРОСТЬ ВКЛЮЧЕНА
		if (PlayerScores.mainPlayerScores.usingSpeeding)
		{
			if (speed != 10)
				speed = 10f;
		}
		else
		{
			speed = startSpeed;
		}

		PlayerControl();




	}

	void PlayerControl() {

		pointerLeft.SetActive(false);
		pointerRight.SetActive(false);
		pointerUp.SetActive(false);
		pointerDown.SetActive(false);

		changePos = false;

		// Direction resets each frame unless a button holds it, and any held key below overrides
		// the button on its axis.
		if (!stopHandle)
		{
			x = 0;
			y = 0;
		}

		if (Input.GetKey(up) || Input.GetKey(KeyCode.UpArrow))
		{
			y = 1;

			pointerUp.SetActive(true);
		}
		else if (Input.GetKey(down) || Input.GetKey(KeyCode.DownArrow))
		{
			y = -1;

			pointerDown.SetActive(true);
		}

		if (Input.GetKey(left) || Input.GetKey(KeyCode.LeftArrow))
		{
			x = -1;

			pointerLeft.SetActive(true);
		}
		else if (Input.GetKey(right) || Input.GetKey(KeyCode.RightArrow))
		{
			x = 1;

			pointerRight.SetActive(true);
		}

		// Bounds are checked on the position before this frame's move, with a one-pixel inset from
		// each edge.
		Vector3 screenPos = Camera.main.WorldToScreenPoint(transform.position);

		sx = screenPos.x;
		sy = screenPos.y;

		Vector3 newPos = transform.position;

		if (sx < 0)
		{
			changePos = true;
			newPos = Camera.main.ScreenToWorldPoint(InternalFunction.SetVector(1, sy, 0));
		}
		else if (sx > Screen.width) {
			changePos = true;

			newPos = Camera.main.ScreenToWorldPoint(InternalFunction.SetVector(Screen.width-1, sy, 0));
		}

		// With a 1080-pixel screen, a y above 1040 snaps to 1039.
		if (sy < 0)
		{
			changePos = true;

			newPos = Camera.main.ScreenToWorldPoint(InternalFunction.SetVector(sx, 1, 0));
		}
		else if (sy > Screen.height - yMinBorder)
		{
			changePos = true;

			newPos = Camera.main.ScreenToWorldPoint(InternalFunction.SetVector(sx, Screen.height - yMinBorder - 1, 0));
		}

		// The snap target is forced onto the z = 0 plane.
		if (newPos.z != 0) {

			newPos.z = 0;

		}

		transform.Translate(InternalFunction.SetVector(x, y, 0) * speed * Time.deltaTime);


		// Snapping happens after the move, so an out-of-bounds frame ends at newPos.
		if (InternalFunction.LeaveOfCamera(transform.position, 0) || changePos)
		{
						
			transform.position = newPos;
		}


		// Lerp factor deltaTime*5 eases the rotation instead of jumping, and x = 0 eases it back.
		playerDrawer.transform.rotation = Quaternion.Lerp(
			playerDrawer.transform.rotation,
			InternalFunction.SetQuaternion(0, x * 25 * Mathf.Deg2Rad, 0, 1), Time.deltaTime * 5);

		
	}

	void OnTriggerEnter2D(Collider2D other)
	{
		// Each pickup scores the item, notifies it, spawns a shock wave and destroys it.
		if (other.gameObject.GetComponent<Item>())
		{

			Item it = other.gameObject.GetComponent<Item>();

			PlayerScores.mainPlayerScores.SendItem(it);

			it.SendMessage("ItemFree", SendMessageOptions.DontRequireReceiver);

			Instantiate(shockWave, transform.position, Quaternion.identity);

			if (it)
			Destroy(it.gameObject);
		}
		
	}

	/// <summary>
	/// Both pointer up and pointer exit release the button.
	/// </summary>
	public class ButtonControl : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler, IPointerEnterHandler
	{
		public MHandle hnd;

		public int val;

		public enum MHandle
		{
			X,
			Y
		}

		public void OnPointerDown(PointerEventData eventData)
		{

			stopHandle = true;

			if (hnd == MHandle.X)
			{
				x = val;
			}
			else {

				y = val;
			}

		}

		/// <summary>
		/// Clearing stopHandle lets the next PlayerControl reset the direction to zero.
		/// </summary>
		public void OnPointerExit(PointerEventData eventData) {

			stopHandle = false;
		}

		public void OnPointerUp(PointerEventData eventData) {

			OnPointerExit(null);
		}

		public void OnPointerEnter(PointerEventData eventData) {

			// Sliding a pressed pointer onto a button acts as a press, so a drag across buttons
			// switches direction; a bare hover does not.
			if (Input.GetMouseButton(0))
				OnPointerDown(null);

		}
	}
}
