/*
 * Holds a character's rupee, key and bomb counts plus a fixed A weapon and a list of B weapons
 * with one selected. Other code adds to the counts and reads them through the getters, and adding
 * a new B weapon selects it. On a Player-tagged object, Update also cycles the B weapon and
 * handles keys that fill the inventory or load scenes directly.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Inventory : MonoBehaviour
{
    [SerializeField] private int rupee_count;
    [SerializeField] private int keys;
    [SerializeField] private int bombs;

    //Initial assignments in unity editor, player starts with sword and bag
    public Weapons weaponA;
    public List<Weapons> weaponB;
    public int weaponBSelected;

    //weapons in case they wanna be added
    public Weapons bow;
    public Weapons boomerang;
    public Weapons flamethrower;

    // Start is called before the first frame update
    void Start()
    {
        weaponBSelected = 0; //select the first weapon
    }

    // Update is called once per frame
    void Update()
    {
        //debugging
        if (this.CompareTag("Player"))
        {
            if (Input.GetKeyDown("space"))
            {
                // Wraps back to the first weapon after the last, e.g. with 3 weapons index 2 goes
                // to 0; weaponB must hold at least one entry, since the modulo divides by its
                // Count.
                weaponBSelected = (weaponBSelected + 1) % weaponB.Count;
            }

            //cheat codes
            if (Input.GetKeyDown("1"))
            {
                rupee_count = 99;
                keys = 99;
                bombs = 99;
                AddBow();
                AddBoomerang();
                AddFlamethrower();
            }
            if (Input.GetKeyDown("2"))
            {
                SceneManager.LoadScene("Dungeon");
            }
            if (Input.GetKeyDown("3"))
            {
                SceneManager.LoadScene("BonusLevel");
            }
        }
    }

    public void AddRupees(int num_rupees)
    {
        rupee_count += num_rupees;
    }

    public void AddKeys(int keys)
    {
        this.keys += keys;
    }
    public void AddBombs(int bombs)
    {
        this.bombs += bombs;
    }

    public int GetRupees()
    {
        return this.rupee_count;
    }
    public int GetKeys()
    {
        return this.keys;
    }
    public int GetBombs()
    {
        return this.bombs;
    }

    public Weapons GetWeaponA()
    {
        return weaponA;
    }
    public Weapons GetWeaponB()
    {
        // weaponBSelected stays in range through the modulo above and the Add methods, which set
        // it to the last index.
        return weaponB[weaponBSelected];
    }


    public void AddBow()
    {
        // The Contains check keeps each weapon in the list at most once; adding selects the new
        // last entry.
        if (!weaponB.Contains(bow))
        {
            weaponB.Add(bow);
            weaponBSelected = weaponB.Count - 1;
        }
    }
    public void AddBoomerang()
    {
        if (!weaponB.Contains(boomerang))
        {
            weaponB.Add(boomerang);
            weaponBSelected = weaponB.Count - 1;
        }
    }

    public void AddFlamethrower()
    {
        if(flamethrower != null)
        {
            if (!weaponB.Contains(flamethrower))
            {
                weaponB.Add(flamethrower);
                weaponBSelected = weaponB.Count - 1;
            }
        }
    }
}
