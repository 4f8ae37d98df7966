/*
 * Drives a falling collectable or hazard each LateUpdate. The item is destroyed once it drifts 300
 * pixels past the screen and is nudged back inward at the left or right edge. It is jittered or
 * spun, then either pulled toward the player by the magnet or translated downward at speed units
 * per second. Nothing moves while paused or while move is false, which lets other code such as the
 * particle coroutine take control. prefabName is what the save file stores to rebuild the item.
 */
using System;
using UnityEngine;


public class Item : MonoBehaviour
{
    public string prefabName;
    public PlayerScores.ItemType m_itemType = PlayerScores.ItemType.ItemDiamondBlue;
    public float speed = 2;
    public bool move = true;
    public bool rotate = true;
    public float maxRotation = 90;
    public int ammount = 5;

    private enum DirectionEvent
    {
        none,
        left,
        right
    }


    public ModelRotate GetModelRotate
    {
        get { return GetComponentInChildren<ModelRotate>(); }
    }

    //Methods:
    private void Start()
    {
        var weaponSelector = GetComponentsInChildren<Weapon>();
        foreach (var item in weaponSelector)
        {
            item.controller = this;
        }
    }

    //Check Border Screen
    bool LeaveBorder(out Vector3 point, out DirectionEvent leave)
    {
        // Returns true, with the screen's left or right edge in world space, when the item is
        // within 0.1 units of that edge; only x is checked.
        leave = DirectionEvent.none;
        Vector3 output = new Vector3();
        point = output;
        output = Camera.main.ScreenToWorldPoint(InternalFunction.SetVector(0, 0, 0));
        var itemPoint = transform.position;
        if (itemPoint.x < output.x + 0.1f)
        {
            point = output;
            leave = DirectionEvent.left;
            return true;
        }
        output = Camera.main.ScreenToWorldPoint(InternalFunction.SetVector(Screen.width, 0, 0));
        if (transform.position.x > output.x - 0.1f)
        {
            point = output;
            leave = DirectionEvent.right;
            return true;
        }
        return false;
    }

    private void LateUpdate()
    {
        if (Pause.pause || !move) return;
        var addAx = InternalFunction.SetVector(0, 0, 0);
        if (InternalFunction.LeaveOfCamera(transform.position))
            Destroy(gameObject);


        Vector3 directonOut;
        DirectionEvent typeOut;
        if (LeaveBorder(out directonOut, out typeOut))
        {
            if (typeOut == DirectionEvent.left)
                addAx.x = 1;
            else if (typeOut == DirectionEvent.right)
                addAx.x = -1;
        }

        if (rotate)
        {
            if (Variable.itemVibrationEngine || PlayerScores.isItemKillDiamond(m_itemType))
                addAx.x += (1 * UnityEngine.Random.Range(-maxRotation, maxRotation) * Time.deltaTime);
            else
                transform.Rotate(Vector3.forward * UnityEngine.Random.Range(-maxRotation, maxRotation) * Time.deltaTime);
        }

        if (PlayerScores.mainPlayerScores.usingMagnet && PlayerScores.isItemDiamond(m_itemType)) //Magnet
        {
            if (PlayerScores.isItemDiamond(m_itemType) || m_itemType == PlayerScores.ItemType.ItemDiamondCollector)
            {
                var Target = Player.player.transform.position;
                transform.position = Vector3.MoveTowards(transform.position, Target, speed * Time.deltaTime * 1);
            }
        }

        else //any move object
        {
            ///Select position
            addAx.y = -1;
            // Translate works in the item's own space, so a spun item falls along its rotated
            // axis.
            transform.Translate(addAx * speed * Time.deltaTime);
        }
    }

    [ContextMenu("Update Prefab name")]
    void Reset()
    {
        prefabName = gameObject.name;
    }
}
