/*
 * Lays out a list of options on a circle around a container and lets the player highlight one by
 * tilting the Vertical and Horizontal axes. showMenu clears the earlier option objects, spawns one
 * prefab per option at equal angles and wires each option's click to the stored callback. Update
 * then maps the stick direction to an option index and selects that option's button. Awake hides
 * the menu, so it starts closed, and OnCancel hides it and reports -1. Update reads the angle
 * step, offset and option list set by showMenu, so showMenu must run first.
 */
using UnityEngine;
using MelroTia.UI;
using System.Collections.Generic;

public class RadialMenu : MonoBehaviour
{
    public GameObject menu;
    public Transform optionsContainer;
    public RadialMenuOption optionPrefab;

    private OnOptionSelected callback;

    public bool active;

    private float angle_interval;
    private float angle_offset;

    private List<RadialMenuOption> radial_options;

    public float radius = 200;

    private void EmptyTransform(Transform t)
    {
        List<GameObject> childs = new List<GameObject>();

        foreach (Transform child in t)
        {
            childs.Add(child.gameObject);
        }
        // Children are collected first and destroyed afterwards, so the transform's child list is
        // not changed while it is being enumerated.
        childs.ForEach(child => { Destroy(child); });
    }

    public void hideMenu()
    {
        active = false;
        menu.SetActive(false);
    }

    public void showMenu(List<MenuOption> options, OnOptionSelected _selectCallback, float _angle_offset = 0)
    {
        // An empty list returns before anything changes, so the earlier options, callback and
        // visibility stay as they were; it also avoids dividing 360 degrees by zero below.
        if (options.Count == 0)
        {
            return;
        }

        EmptyTransform(optionsContainer);

        callback = _selectCallback;

        angle_offset = _angle_offset * Mathf.Deg2Rad;

        // Angle step in radians: 4 options give 2π/4 ≈ 1.571 (90°), placing them at offset,
        // offset+90°, offset+180° and offset+270°.
        angle_interval = (Mathf.Deg2Rad * 360) / options.Count;

        radial_options = new List<RadialMenuOption>();
        int i = 0;
        foreach (MenuOption o in options)
        {
            RadialMenuOption radialOption = Instantiate(optionPrefab, Vector3.zero, Quaternion.identity);

            radialOption.transform.SetParent(optionsContainer, false);

            float current_angle = i * angle_interval + angle_offset;

            // Point on the unit circle scaled by radius, so with the default radius angle 0 lands
            // at (200, 0), right of center, and larger angles move counter-clockwise.
            Vector3 pos = new Vector3(Mathf.Cos(current_angle), Mathf.Sin(current_angle), 0) * radius;

            radialOption.transform.GetComponent<RectTransform>().anchoredPosition3D = pos;

            // The lambda reads the callback field when the option is clicked, not when it is
            // created.
            radialOption.Init(o, (int id) => {
                if(callback != null)
                {
                    callback((id));
                }
            });

            radialOption.gameObject.SetActive(true);


            radial_options.Add(radialOption);

            i++;
        }

        menu.SetActive(true);
        active = true;

        if (radial_options.Count > 0)
            radial_options[0].button.Select();

    }

    void OnEnable()
    {
    }

    void OnDisable()
    {
    }

    private void OnCancel()
    {
        hideMenu();

        if (callback != null)
            callback(-1);
    }

    private void Awake()
    {
        hideMenu();
    }

    void Update()
    {
        if (active)
        {
            float v = Input.GetAxis("Vertical");
            float h = Input.GetAxis("Horizontal");

            // A dead zone of 0.25 on either axis keeps small stick drift from changing the
            // selection.
            if (Mathf.Abs(v) > 0.25f || Mathf.Abs(h) > 0.25f)
            {
                // Negating v makes the angle grow clockwise, while options are placed
                // counter-clockwise; the index flip below reconciles the two directions.
                float current_angle = Mathf.Atan2(-v, h);

                // Shifting by half a step centers each option's sector on its position rather than
                // starting the sector there.
                current_angle -= angle_interval / 2;

                if (current_angle < 0)
                {
                    current_angle = (Mathf.Deg2Rad * 360) + current_angle;
                }

                current_angle += angle_offset;
                current_angle /= angle_interval;

                // With 4 options and offset 0 (step π/2), stick right gives 0 - π/4, which wraps
                // to 7π/4, divides to 3.5 and truncates to 3, so 4-1-3 selects option 0 on the
                // right. Stick up gives -3π/4, which wraps to 5π/4 and becomes 2, so option 1 at
                // the top is selected.
                int to_follow_id = radial_options.Count - 1 - (int)current_angle;

                // Adding a large offset can push the quotient to Count or beyond, which makes the
                // index negative, so it is wrapped back by Count.
                if (to_follow_id < 0)
                {
                    to_follow_id = radial_options.Count + to_follow_id;
                }
                to_follow_id %= radial_options.Count;

                // The clamp keeps the index inside the list even when the modulo still leaves a
                // negative value.
                to_follow_id = Mathf.Clamp(to_follow_id, 0, radial_options.Count - 1);

                radial_options[to_follow_id].button.Select();
            }
        }
    }

    public class MenuOption
    {
        public Sprite icon;
        public string title;
        public int id;

        public MenuOption(Sprite _s, string _tit, int _id)
        {
            icon = _s;
            title = _tit;
            id = _id;
        }
    }


    public delegate void OnOptionSelected(int option);
}
