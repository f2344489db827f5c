/*
 * Drives one playing card. Update runs movement, scaling and flipping, each under its own flag,
 * and keeps IsAnimating true until the last running one ends. Pressing an unlocked card in a
 * player slot moves it into the packet's GroupSlot, which follows the mouse while trigger
 * callbacks record the slot underneath; on release the group goes to an accepting desk slot or is
 * taken back. PopupCard and AfterPopCard enlarge the card at the centre and then restore it,
 * chained through animCallback, which MakeTransition also uses to reorder Z after a move.
 */
using System;
using System.Linq;

using UnityEngine;

[Serializable]
[RequireComponent(typeof(BoxCollider2D))]
public class Card : MonoBehaviour
{

    public Packet PacketSlot;
    public Vector3 PrevScale { get; private set; }
    /// <summary>
    /// Set on a press in a player slot; bDragged below records whether the mouse actually moved
    /// before release.
    /// </summary>
    bool bDrag = false; 
    public bool IsFlipped = false;
    public Slot CurrentSlot = null;
    public Slot PreviousSlot =null;
    public Slot TargetSlot = null;
    BoxCollider2D theCollider;
    public bool IsLocked;
    public string CardGroup;
    public int CardNum;
    Vector3 PrevPosition;
    private bool IsTransition = false;
    private bool IsFlipping = false;
    private bool IsAnimating = false;
    /// <summary>
    /// True from PopupCard until the return move started by AfterPopCard reaches PrevPosition; a
    /// press in this state only sends the card back.
    /// </summary>
    public bool IsPopping = false;
    private Vector3 targetPosition;
    enum Anims
    {
        None,
        Transition,
        Scale,
        Flip
    }
    public delegate void CallbackAfterAnimeffect();
    private readonly float speed = 50f;
    private float TopestZ = -3f;
    private float rotationSpeed = 2f;
    /// <summary>
    /// 1 while rotating from 0 to 90 degrees around Y, 2 while rotating back to 0; reset to 1 when
    /// a flip ends.
    /// </summary>
    private int FlipStage = 1;
    private float FlippedPostionZ = 1f;
    internal Vector3 backupPosition;
    private Slot pendingSlot = null;
    public Sprite BackSide;
    public Sprite FrontSide;
    public GameObject FrontObj;
    private float currentTransitionSpeed;
    private readonly float popTranslationSpeed = 80f;
    private float currentRotationSpeed;
    private readonly float popScaleSpeed = 2f;
    private float currentScaleSpeed;
    private bool IsScaling=false;
    private Vector3 targetScale;
    private Vector3 MouseInitPos;
    private bool bDragged = false;
    /// <summary>
    /// Runs once when a transition arrives; every callback assigned in this class clears this field
    /// before doing its work.
    /// </summary>
    private CallbackAfterAnimeffect animCallback;
    public string fullname;

    void Start()
    {
        theCollider = GetComponent<BoxCollider2D>();

    }
    void Update()
    {
        if (IsAnimating)
        {
            if (IsTransition)
            {
                // Transition speed is in world units per second, scaled by frame time; for
                // example, speed 50 at 0.02 s per frame moves at most 1 unit.
                float incspeed = currentTransitionSpeed * Time.deltaTime;
                this.transform.position = Vector3.MoveTowards(this.transform.position, this.targetPosition, incspeed);
                if (this.transform.position == targetPosition)
                {
                    IsTransition = false;
                    if (!(GetOtherAnimations(Anims.Transition)))
                    {
                        IsAnimating = false;
                    }
                    // The callback runs after IsTransition is cleared, so it can start or schedule
                    // a new transition, as the popup callbacks do.
                    if (animCallback != null)
                        animCallback();

                }

            }

            if (IsFlipping)
            {

                if (FlipStage == 1)
                {
                    // Flip and scale steps are fixed per frame, not scaled by Time.deltaTime: 2 ×
                    // 0.3 = 0.6 degrees, so each half of a flip takes 150 frames.
                    float rot = this.rotationSpeed * 0.3f;
                    Quaternion newQuaternion = Quaternion.Euler(0, Math.Min(this.transform.rotation.eulerAngles.y + rot, 90), 0);
                    this.transform.rotation = newQuaternion;
                    if (this.transform.rotation.eulerAngles.y >= 90)
                    {
                        // Setting IsFlipped at the edge-on midpoint lets CorrectZ swap the Front
                        // and Back layering halfway through the turn.
                        FlipStage = 2;
                        IsFlipped = true;
                        CorrectZ();


                    }


                }
                else if (FlipStage == 2)
                {
                    float rot = this.rotationSpeed * 0.3f;
                    Quaternion newQuaternion = Quaternion.Euler(0, Math.Max(this.transform.rotation.eulerAngles.y - rot, 0), 0);
                    this.transform.rotation = newQuaternion;
                    if (this.transform.rotation.eulerAngles.y <= 0)
                    {

                        // The second half rotates back to 0 rather than on to 180, so the card
                        // ends facing the same way with its layers swapped.
                        if (!(GetOtherAnimations(Anims.Flip)))
                        {

                            IsAnimating = false;
                        }
                        IsFlipping = false;
                        IsFlipped = true;
                        FlipStage = 1;


                    }

                }
            }
            if (IsScaling)
            {

                // With popScaleSpeed 2 the step is 0.6 per frame, so scaling (1,1,1) to (3,3,1), a
                // distance of about 2.83, takes 5 frames.
                float incspeed = currentScaleSpeed * 0.3f;
                this.transform.localScale = Vector3.MoveTowards(this.transform.localScale, this.targetScale, incspeed);
                if (this.transform.localScale == targetScale)
                {
                    IsScaling = false;
                    if (!(GetOtherAnimations(Anims.Scale)))
                    {
                        IsAnimating = false;
                    }

                }



            }
        }
    }


    /// <summary>
    /// Tells whether any animation other than the given one is still running, so an animation that
    /// finishes clears IsAnimating only if it is the last one.
    /// </summary>
    private bool GetOtherAnimations(Anims anims)
    {
        if (anims == Anims.Scale)
            return (IsFlipping || IsTransition);
        if (anims == Anims.Flip)
            return (IsScaling || IsTransition);
        if (anims == Anims.Transition)
            return (IsScaling || IsFlipping);
        return false;
    }








    public void OnMouseDown()
    {
        // Pressing a popped-up card sends it back at once instead of waiting for the delayed
        // AfterPopCard call.
        if (IsPopping)
        {
            AfterPopCard();
            return;
        }
        if (!IsLocked)
        {

            if (this.CurrentSlot.SlotType == Slot.SlotKind.PlayerSlot)
            {
                PrevPosition = this.gameObject.transform.position;
                Vector3 pos = this.gameObject.transform.position;
                pos.z = this.TopestZ;

                // As a trigger, the card passes through other colliders while dragged and reports
                // overlaps to the OnTrigger callbacks that set TargetSlot.
                theCollider.isTrigger = true;

                UnityEngine.Debug.Log("Trigger Enabled");

                // It is the group object, not the card, that follows the mouse, raised to TopestZ.
                GlobalSettings.thePacket.GroupSlot.TakeToGroup(this, this.CurrentSlot);
                GlobalSettings.thePacket.GroupSlot.transform.position = pos;
                this.MouseInitPos = Input.mousePosition;

                this.bDragged = false;
                this.bDrag = true;
                GlobalSettings.thePacket.audioTapCard.Play();
            }


        }
    }

    public void OnMouseDrag()
    {
        if (bDrag)
        {
            var mousePos = Input.mousePosition;
            // Any change from the press position counts as a drag; a press with no movement is
            // treated as a click on release.
            if (!bDragged && mousePos != MouseInitPos)
            {
                bDragged = true;
            }
            mousePos = Camera.main.ScreenToWorldPoint(mousePos);
            mousePos.z = this.TopestZ;
            GlobalSettings.thePacket.GroupSlot.transform.position = mousePos;

        }
    }

    public void OnMouseUp()
    {
        if (bDrag)
        {
            // A press without movement goes through StrictClick and then still runs the release
            // path below.
            if (!bDragged)
            {
                bDrag = false;
                StrictClick();
            }
            theCollider.isTrigger = false;
            bDrag = false;


            // The group goes to TargetSlot only when that slot is a desk slot whose IsAcceptable
            // passes for this card; with no target, a non-desk target or a refusal,
            // UnTakeFromGroup takes it back.
            if (this.TargetSlot != null)
            {
                UnityEngine.Debug.Log("Target Presence");
                if (TargetSlot.SlotType == Slot.SlotKind.DeskSlot)
                {
                    if (TargetSlot.IsAcceptable(this))
                    {
                        GlobalSettings.thePacket.GroupSlot.TakeFromGroup(TargetSlot);
                    }
                    else
                    {
                        GlobalSettings.thePacket.GroupSlot.UnTakeFromGroup();
                    }
                }
                else
                {
                    GlobalSettings.thePacket.GroupSlot.UnTakeFromGroup();
                }

            }
            else
            {
                GlobalSettings.thePacket.GroupSlot.UnTakeFromGroup();
            }
            GlobalSettings.thePacket.audioUntapCard.Play();

        }

    }

    private void StrictClick()
    {
        if (!this.IsLocked)
        {
        }
    }

    public void PopupCard(float time)
    {

        IsPopping = true;
        PrevPosition = this.transform.position;
        // The pop target is the world origin at TopestZ, with x and y scale tripled and z kept, so
        // (1,1,1) becomes (3,3,1).
        targetPosition = new Vector3(0, 0, TopestZ);
        PrevScale = this.transform.localScale;
        targetScale = this.PrevScale;

        targetScale.Scale(new Vector3(3f, 3f, 1));

        this.currentTransitionSpeed = popTranslationSpeed;
        this.currentScaleSpeed = popScaleSpeed;
        // When the card arrives, AfterPopCard is scheduled by name to run after time seconds.
        animCallback = () =>
        {
            animCallback = null;
            this.Invoke("AfterPopCard", time);
        };

        transform.localPosition = new Vector3(PrevPosition.x, PrevPosition.y, TopestZ);
        CorrectZ();
        IsTransition = true;
        IsScaling = true;
        IsAnimating = true;
    }

    private void AfterPopCard()
    {

        // This check covers a scheduled call that arrives after a press has already sent the card
        // back and cleared IsPopping. A press during the outward move replaces animCallback, so no
        // call is scheduled at all.
        if (!IsPopping)
        {
            return;
        }

        // The return reuses the pop speeds; IsPopping is cleared only when the card is back at
        // PrevPosition.
        targetPosition = PrevPosition;

        targetScale = PrevScale;
        this.currentTransitionSpeed = popTranslationSpeed;
        this.currentScaleSpeed = popScaleSpeed;
        animCallback = () =>
                   {
                       animCallback = null;
                       IsPopping = false;
                   };
        IsTransition = true;
        IsScaling = true;
        IsAnimating = true;
    }
    /// <summary>
    /// The card unlocks at once, while the animated flip is still running.
    /// </summary>
    public void FlipAndUnlock()
    {
        IsFlipping = true;
        IsAnimating = true;
        IsLocked = false;

    }
    public void QuickFlipAndUnlock()
    {


        IsFlipped = true;
        IsLocked = false;
        CorrectZ();
    }

    public void QuickFlipBackAndlock()
    {


        IsFlipped = false;
        IsLocked = true;
        CorrectZ();
    }
    /// <summary>
    /// Each call replaces animCallback. On arrival the current slot is reordered in Z before any
    /// custom callback runs, so CurrentSlot must be set by then.
    /// </summary>
    public void MakeTransition(Vector3 pos, float _speed, CallbackAfterAnimeffect custom = null)
    {
        this.targetPosition = pos;
        IsTransition = true;
        IsAnimating = true;
        currentTransitionSpeed = _speed;
        if (custom == null)
        {
            animCallback = () =>
            {
                animCallback = null;
                CurrentSlot.ReorderZ();
            };
        }
        else
        {
            animCallback = () =>
            {
                animCallback = null;
                CurrentSlot.ReorderZ();
                custom();
            };
        }

    }
    public void MakeTransition(Vector3 pos, CallbackAfterAnimeffect custom = null)
    {
        this.MakeTransition(pos, this.speed, custom);
    }
    public void OnTriggerEnter2D(Collider2D collision)
    {
        if (bDrag)
        {
            Card cc = collision.GetComponent<Card>();

            if (cc != null)
            {
                // Over another card, the target is that card's slot; otherwise it is the
                // collider's Slot component, which may be null.
                TargetSlot = cc.CurrentSlot;

            }
            else
            {
                Slot ss = collision.GetComponent<Slot>();
                TargetSlot = ss;
            }

        }
    }

    public void OnTriggerExit2D(Collider2D collision)
    {
        if (bDrag)
        {
            // Cleared on any exit, even while another collider still overlaps; OnTriggerStay2D
            // sets it again on the next physics step.
            TargetSlot = null;

        }
    }
    public void OnTriggerStay2D(Collider2D collision)
    {
        if (bDrag)
        {


            Card cc = collision.GetComponent<Card>();

            if (cc != null)
            {
                // Cards whose slot matches this card's own CurrentSlot never become the target.
                if (cc.CurrentSlot != CurrentSlot)
                    TargetSlot = cc.CurrentSlot;

            }
            else
            {
                Slot ss = collision.GetComponent<Slot>();
                if (ss != CurrentSlot)
                    TargetSlot = ss;
            }

        }
    }
    public void CorrectZ()
    {
        GameObject front = this.gameObject.transform.FindChild("Front").gameObject;
        GameObject back = this.gameObject.transform.FindChild("Back").gameObject;
        GameObject year = this.gameObject.transform.FindChild("Year").gameObject;
        GameObject paragraph = this.gameObject.transform.FindChild("Paragraph").gameObject;
        // Layers sit below the card's own local Z. With card Z 2: Front is at 1.9 when flipped and
        // 1.5 otherwise, Back at 1.8, and Year and Paragraph at 1.7, so Front crosses Back when
        // IsFlipped changes.
        float referZ = this.gameObject.transform.localPosition.z;
        if (IsFlipped)
        {

            front.transform.localPosition = new Vector3(front.transform.localPosition.x, front.transform.localPosition.y, referZ - 0.1f);
        }
        else
        {
            front.transform.localPosition = new Vector3(front.transform.localPosition.x, front.transform.localPosition.y, referZ - 0.5f);
        }
        back.transform.localPosition = new Vector3(back.transform.localPosition.x, back.transform.localPosition.y, referZ - 0.2f);
        year.transform.localPosition = new Vector3(year.transform.localPosition.x, year.transform.localPosition.y, referZ - 0.3f);
        paragraph.transform.localPosition = new Vector3(paragraph.transform.localPosition.x, paragraph.transform.localPosition.y, referZ - 0.3f);
    }
    public void ThrowOut()
    {
        // The card is destroyed after it reaches the packet's OutPos at speed 80; ReorderZ on
        // CurrentSlot still runs first.
        CallbackAfterAnimeffect custom = () =>
                {
                    Destroy(this.gameObject);
                };


        MakeTransition(GlobalSettings.thePacket.OutPos, 80, custom);
    }
}
