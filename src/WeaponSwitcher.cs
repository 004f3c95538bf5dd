/*
 * Switches the active weapon among this object's children with the mouse wheel, playing a switch
 * animation and then showing only the child whose index is selectedWeapon.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WeaponSwitcher : MonoBehaviour
{
    public int  selectedWeapon = 0;

    Animator animator;
    /// <summary>
    /// True during a switch so Update ignores the wheel until the 0.4 second animation has passed.
    /// </summary>
    bool wait;
    int previousSelectedWeapon;
    void Start()
    {
        animator = GetComponent<Animator>();
        // The saved weapon is shown at start through the same animated switch.
        selectedWeapon = DataManager.instance.SelectedWeapon;
        SelectWeapon();
    }

    // Update is called once per frame
    void Update()
    {
        if (wait)
            return;

        previousSelectedWeapon = selectedWeapon;
        if (Input.GetAxis("Mouse ScrollWheel") > 0f)
        {
            // Wraps around: with three children, scrolling up from 2 goes to 0 and scrolling down
            // from 0 goes to 2.
            if (selectedWeapon >= transform.childCount - 1)
            {
                selectedWeapon = 0;
            }
            else
            {
                selectedWeapon++;
            }
        }
        else if (Input.GetAxis("Mouse ScrollWheel") < 0f)
        {
            if (selectedWeapon <= 0)
            {
                selectedWeapon = transform.childCount - 1;
            }
            else
            {
                selectedWeapon--;
            }

        }

        if (previousSelectedWeapon != selectedWeapon)
        {
            SelectWeapon();
        }
    }

    void SelectWeapon()
    {
        StartCoroutine(SwitchWeapon());
    }

    IEnumerator SwitchWeapon()
    {
        wait = true;
        animator.SetTrigger("switch");
        yield return new WaitForSeconds(0.4f);

        // Counts children in order so the child at index selectedWeapon is the only one left
        // active.
        int i = 0;
        foreach (Transform weapon in transform)
        {
            if (i == selectedWeapon)
            {
                weapon.gameObject.SetActive(true);
            }
            else
            {
                weapon.gameObject.SetActive(false);
            }
            i++;
        }
        wait = false;
    }
}
