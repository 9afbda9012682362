/*
 * Fills a mission briefing panel from a table of per-level mission data and plays its intro
 * animation. On Start the component reads UI_LevelMenu.CurrentSelectedLevel. Level 16 only plays
 * the boss animation; any other level first goes through Init_UI, which asks
 * MissionsInfo.GetMissonInfo for a MissionInfo and copies its name, artefact name, artefact
 * sprites and up to three enemy icons and names onto the UI. MissionsInfo builds each MissionInfo
 * from a switch on the level number. It then derives the enemy names, artefact name and artefact
 * description from the numbers it stored. SetHeader swaps the caption text for steps 0 to 2 of the
 * briefing.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;

public class MissionInfoUIContainer : MonoBehaviour {

    public Text header;
    public Text nameText;
    public Text artefName;
    public Image artefactIcon;
    public Image artefactBGIcon;

    /// <summary>
    /// UI slots for the enemy rows; Init_UI touches indexes 0 to 2 of both lists, so each needs at
    /// least three entries.
    /// </summary>
    public List<Image> enemyTypes;
    public List<Text> enemyNames;

    /// <summary>
    /// Sprites indexed directly by enemy type id, not by row, so there must be an entry at every id
    /// a mission uses; the highest id added in GetMissonInfo is 15, which needs at least 16
    /// sprites.
    /// </summary>
    public List<Sprite> enemyType;
    /// <summary>
    /// Both artefact sprite lists are indexed by MissionInfo.artefactNum; levels 0 to 15 use 0 to
    /// 2, and level 16 uses 4.
    /// </summary>
    public List<Sprite> artefactSprites;
    public List<Sprite> artefactBGSprites;

    void Start()
    {
        // Level 16 skips Init_UI, so its panel keeps whatever the scene already shows; PlayQueued
        // waits for any animation already playing on this object.
        if(UI_LevelMenu.CurrentSelectedLevel == 16){
            GetComponent<Animation>().PlayQueued("briefing_boss");
        } else {
            Init_UI(UI_LevelMenu.CurrentSelectedLevel);
            GetComponent<Animation>().PlayQueued("briefing");
        }
        



    }
    public void Init_UI(int levelNum)
    {
        // A new MissionInfo is built on each call. A level with no case leaves Name null,
        // artefactNum 0 and the enemy list empty, so all three enemy rows get hidden.
        MissionInfo info = MissionsInfo.GetMissonInfo(levelNum);

        nameText.text = info.Name;
        artefName.text = info.ArtefName;
        artefactIcon.sprite = artefactSprites[info.artefactNum];
        artefactBGIcon.sprite = artefactBGSprites[info.artefactNum];
        // This is the part already remapped by SetArtefPart, e.g. level 2 stores 3 here, not 2.
        artefactIcon.fillOrigin = info.artefactPart;


        // Always three rows: rows with a matching entry are shown and filled, the rest are hidden;
        // entries past the third would never be shown.
        for (int i = 0; i < 3; i++)
        {
            if (i < info.enemyTypes.Count)
            {
                enemyTypes[i].enabled = true;
                enemyNames[i].enabled = true;

                // Example: level 0 lists types 0, 1, 10, so row 2 takes enemyType[10] and the name
                // DRONE.
                enemyTypes[i].sprite = enemyType[info.enemyTypes[i]];
                enemyNames[i].text = info.enemyNames[i];
            }
            else
            {
                enemyTypes[i].enabled = false;
                enemyNames[i].enabled = false;
            }
        }
    }

    /// <summary>
    /// Steps other than 0, 1 or 2 leave the header text as it is.
    /// </summary>
    public void SetHeader(int step)
    {
        switch (step)
        {
            case 0:
                header.text = "Mission Name:";
                break;
            case 1:
                header.text = "Artefact fragment:";
                break;
            case 2:
                header.text = "Enemies:";
                break;
        }
    }
}



public static class MissionsInfo {

    /// <summary>
    /// Each case only sets the mission name, the artefact number and part, and the enemy type ids;
    /// every other text is derived after the switch from those numbers.
    /// </summary>
    public static MissionInfo GetMissonInfo(int levelNum)
    {
        MissionInfo info = new MissionInfo();
        info.enemyNames = new List<string>();
        info.enemyTypes = new List<int>();
        switch (levelNum) 
        {
            case 0:
                info.Name = "Rocket cruiser";
                info.artefactNum = 0;
                // SetArtefPart maps the quarter index 0, 1, 2, 3 to 0, 1, 3, 2; levels 0 to 3 and
                // 4 to 7 each walk through all four quarters, while levels 8 to 16 all use quarter
                // 0.
                info.artefactPart = SetArtefPart(0);

                info.enemyTypes.Add(0);
                info.enemyTypes.Add(1);
                info.enemyTypes.Add(10);

                // bonusDescriptionType and bonusType are not read anywhere. A
                // bonusType of -1 appears on levels 3 and 7.
                info.bonusDescriptionType = false;
                info.bonusType = 0;

                break;
            case 1:
                info.Name = "Station";
                info.artefactNum = 0;
                info.artefactPart = SetArtefPart(1);
                info.enemyTypes.Add(1);
                info.enemyTypes.Add(2);
                info.enemyTypes.Add(10);      

                info.bonusDescriptionType = true;
                info.bonusType = 6;

                break;
            case 2:
                info.Name = "Fregate";
                info.artefactNum = 0;
                info.artefactPart = SetArtefPart(2);
                info.enemyTypes.Add(1);
                info.enemyTypes.Add(2);
                info.enemyTypes.Add(11);


                info.bonusDescriptionType = false;
                info.bonusType = 1;
                break;
            case 3:
                info.Name = "Gun platform";
                info.artefactNum = 0;
                info.artefactPart = SetArtefPart(3);
                info.enemyTypes.Add(2);
                info.enemyTypes.Add(4);
                info.enemyTypes.Add(11);  

                info.bonusDescriptionType = false;
                info.bonusType = -1;

                break;
            case 4:
                info.Name = "Shield generator";
                info.artefactNum = 1;
                info.artefactPart = SetArtefPart(0);
                info.enemyTypes.Add(4);
                info.enemyTypes.Add(11);
                info.enemyTypes.Add(3);     

                info.bonusDescriptionType = true;
                info.bonusType = 7;

                break;
            case 5:
                info.Name = "Shipyard";
                info.artefactNum = 1;
                info.artefactPart = SetArtefPart(1);
                info.enemyTypes.Add(11);
                info.enemyTypes.Add(3);
                info.enemyTypes.Add(15);   

                info.bonusDescriptionType = false;
                info.bonusType = 2;

                break;
            case 6:
                info.Name = "Federation cruiser";
                info.artefactNum = 1;
                info.artefactPart = SetArtefPart(2);
                info.enemyTypes.Add(3);
                info.enemyTypes.Add(15);
                info.enemyTypes.Add(13);   

                info.bonusDescriptionType = false;
                info.bonusType = 3;

                break;
            case 7:
                info.Name = "Light in the dark";
                info.artefactNum = 1;
                info.artefactPart = SetArtefPart(3);
                info.enemyTypes.Add(15);
                info.enemyTypes.Add(13);
                info.enemyTypes.Add(5);    

                info.bonusDescriptionType = false;
                info.bonusType = -1;

                break;
            case 8:
                info.Name = "The fragate frame";
                info.artefactNum = 2;
                info.artefactPart = SetArtefPart(0);
                info.enemyTypes.Add(13);
                info.enemyTypes.Add(5);
                info.enemyTypes.Add(12);    

                info.bonusDescriptionType = false;
                info.bonusType = 4;

                break;
            case 9:
                info.Name = "Captured wreckage";
                info.artefactNum = 2;
                info.artefactPart = SetArtefPart(0);
                info.enemyTypes.Add(5);
                info.enemyTypes.Add(12);
                info.enemyTypes.Add(14);    

                info.bonusDescriptionType = false;
                info.bonusType = 5;

                break;
            case 10:
                info.Name = "Giant teleport";
                info.artefactNum = 2;
                info.artefactPart = SetArtefPart(0);
                info.enemyTypes.Add(5);
                info.enemyTypes.Add(12);
                info.enemyTypes.Add(14);  

                info.bonusDescriptionType = false;
                info.bonusType = 5;

                break;
            case 11:
                info.Name = "Ruins";
                info.artefactNum = 2;
                info.artefactPart = SetArtefPart(0);
                info.enemyTypes.Add(12);
                info.enemyTypes.Add(13);
                info.enemyTypes.Add(14);    

                info.bonusDescriptionType = false;
                info.bonusType = 5;

                break;
            case 12:
                info.Name = "Anomaly";
                info.artefactNum = 2;
                info.artefactPart = SetArtefPart(0);
                info.enemyTypes.Add(13);
                info.enemyTypes.Add(14);
                info.enemyTypes.Add(15);    

                info.bonusDescriptionType = false;
                info.bonusType = 5;

                break;
            case 13:
                info.Name = "Science Lab";
                info.artefactNum = 2;
                info.artefactPart = SetArtefPart(0);
                info.enemyTypes.Add(13);
                info.enemyTypes.Add(14);
                info.enemyTypes.Add(15);    

                info.bonusDescriptionType = false;
                info.bonusType = 5;

                break;
            case 14:
                info.Name = "Alien station";
                info.artefactNum = 2;
                info.artefactPart = SetArtefPart(0);
                info.enemyTypes.Add(13);
                info.enemyTypes.Add(14);
                info.enemyTypes.Add(15);    

                info.bonusDescriptionType = false;
                info.bonusType = 5;

                break;
            case 15:
                info.Name = "Alien beacon";
                info.artefactNum = 2;
                info.artefactPart = SetArtefPart(0);
                info.enemyTypes.Add(13);
                info.enemyTypes.Add(14);
                info.enemyTypes.Add(15);    

                info.bonusDescriptionType = false;
                info.bonusType = 5;

                break;
            case 16:
                info.Name = "SCIENCE COMPLEX";
                // Artefact number 4 makes GetArtefName return REWARD, and GetArtefDescription has
                // no case for it, so this level's description stays empty.
                info.artefactNum = 4;
                info.artefactPart = SetArtefPart(0);
                info.enemyTypes.Add(5);
                info.enemyTypes.Add(12);
                info.enemyTypes.Add(14);    

                info.bonusDescriptionType = false;
                info.bonusType = 5;

                break;
            default:
                break;
        }


        // Names are added in the same order as the type ids, so enemyNames[i] always names
        // enemyTypes[i]; Init_UI relies on this pairing.
        for (int i = 0; i < info.enemyTypes.Count; i++) {
            info.enemyNames.Add(GetEnemyName(info.enemyTypes[i]));
        }

        info.ArtefName = GetArtefName(info.artefactNum);
        // Passes the already remapped part; GetArtefDescription remaps it again, which restores
        // the quarter index its switch expects.
        info.ArtefDescription = GetArtefDescription(info.artefactNum, info.artefactPart);

        return info;
    }

    /// <summary>
    /// Swaps 2 and 3 and keeps 0 and 1; any other input falls through to the initial 1. Applying it
    /// twice returns the input for 0 to 3, e.g. 2 becomes 3 and then 2 again.
    /// </summary>
    static int SetArtefPart(int partNum) {
        int part = 1;
        switch ( partNum ) 
        {
            case 0:
                part = 0;
                break;
            case 1:
                part = 1;
                break;
            case 2:
                part = 3;
                break;
            case 3:
                part = 2;
                break;
        }
        return part;
    }

    static string GetArtefDescription(int artefNum, int part) {
        string description = string.Empty;

        // Example: level 2 calls SetArtefPart(2) and stores 3; here SetArtefPart(3) gives 2, which
        // selects the third-piece text of artefact 0.
        int partNum = SetArtefPart(part);

        // SetArtefPart always yields 0 to 3, so every inner switch finds a case; only an artefact
        // number outside 0 to 3 leaves the description empty.
        switch (artefNum)
        {
            case 0:
                switch (partNum)
                {
                    case 0:
                        description = "ACCORDING TO INTEL DATA FIRST PIECE OF THIS ARTIFACT WAS SPOTTED IN ABANDONED SPACE VAULT. HOWEVER SECURITY SYSTEM OF THAT VAULT IS STILL ACTIVE.";
                        break;
                    case 1:
                        description = "SECOND PIECE OF ANCIENT TESSERACT WAS SPOTTED IN ONE OF THE OLD MINES IN TITANIUM FIELDS. AT THE MOMENT MINES ARE OPERATED BY PIRATES AND WELL PROTECTED.";
                        break;
                    case 2:
                        description = "THIERD PIECE OF TESSERACT IS HIDDEN IN PIRATES' OUT POSTS. PROBABLY THE SAME OUTPOST WHERE THE GREAT SPACE DOMINION WAR WAS STARTED.";
                        break;
                    case 3:
                        description = "LAST PIECE OF TESSERACT COULD BE FOUND IN HUGE STORAGE - THE BIGGEST PIRATES RESOURCES RESERVIOR IN WHOLE GALAXY. BE READY FOR HEAVY RESISTANCE.";
                        break;
                }
                break;
            case 1:
                switch (partNum)
                {
                    case 0:
                        description = "GIANT STARDUST COLLECTOR WAS ABANDONED BY PIRATES BECAUSE THEY DIDN'T KNOW HOW TO OPERATE IT. HOWEVER COLLERCTOR STILL CONTAINS ITS ENERGY CORE.";
                        break;
                    case 1:
                        description = "ANOTHER PART OF FUSION CORE IS STORED IN HUGE MINE AT CRYSTL FIELDS. DEFENCE SYSTEMS WILL PROTECT CRYSTALS FROM INVADERS, KEEP IT IN MIND.";
                        break;
                    case 2:
                        description = "THIRD PIECE OF CORE COULD BE FOUND SOMEWHERE IN RUINS OF ALIEN CONSTRUCTIONS. PURPOSE OF THESE CONSTRUCTIONS IS UNKNOWN.";
                        break;
                    case 3:
                        description = "LAST PART OF FUSION CORE SHOULD BE IN REMAINS OF WRECED HANGAR. THIS HANGAR IS WAS LEFT BY COLONISTS AFTER PIRATES ATACK.";
                        break;
                }
                break;
            case 2:
                switch (partNum)
                {
                    case 0:
                        description = "LARGE WRECKAGE IS THE RIGHT PLACE TO SEEK FOR RADIO NOISE GENERATOR PIECE. TRY TO LOCATE IT SOMEWHERE AMONG THE DEBRIS.";
                        break;
                    case 1:
                        description = "THIS SCIENCE COMPLEX WAS BUILT IN THE MIGHTEST COLONY EVER EXISTED. COLONY WAS DESTROYED DURING SPACE DOMINION WAR AND THE COMLEX WAS ABANDONED.";
                        break;
                    case 2:
                        description = "Some Text about artefact. Super Artifact";
                        break;
                    case 3:
                        description = "Some Text about artefact. Super Artifact";
                        break;
                }
                break;
            case 3:
                switch (partNum)
                {
                    case 0:
                        description = "Some Text about artefact. Super Artifact";
                        break;
                    case 1:
                        description = "Some Text about artefact. Super Artifact";
                        break;
                    case 2:
                        description = "Some Text about artefact. Super Artifact";
                        break;
                    case 3:
                        description = "Some Text about artefact. Super Artifact";
                        break;
                }
                break;
        }

        return description;
    }

    static string GetArtefName( int artefNum)
    {
        string artefactName = string.Empty;
        // Numbers outside 0 to 4 get the text from the default case.
        switch (artefNum)
        {
            case 0:
                artefactName = "TESSERACT PIECE";
                break;
            case 1:
                artefactName = "FUSION CORE PIECE";
                break;
            case 2:
                artefactName = "NOISE GENERATOR PIECE";
                break;
            case 3:
                artefactName = "RECYCLER PIECE";
                break;
            case 4:
                artefactName = "REWARD";
                break;
            default:
                artefactName = "need set";
                break;
        }

        return artefactName;
        
    }

    static string GetEnemyName(int enemyType) {
        string enemyName = string.Empty;
        // Ids 6 to 9, negative ids and ids above 16 have no case and come back with the default
        // name.
        switch (enemyType)
        {
            case 0:
                enemyName = "MINE";
                break;
            case 1:
                enemyName = "CHASER MINE";
                break;
            case 2:
                enemyName = "ENERGY BARRIER";
                break;
            case 3:
                enemyName = "TURRET";
                break;
            case 4:
                enemyName = "FRAG MINE";
                break;
            case 5:
                enemyName = "LASER TRAP";
                break;

            case 10:
                enemyName = "DRONE";
                break;
            case 11:
                enemyName = "SHIELDED DRONES";
                break;
            case 12:
                enemyName = "HEAVY DRONE";
                break;
            case 13:
                enemyName = "SNIPER";
                break;
            case 14:
                enemyName = "STEALTH DRONE";
                break;
            case 15:
                enemyName = "CAPTAIN";
                break;
            case 16:
                enemyName = "DREADNOUGHT";
                break;
            default:
                enemyName = "Name Not Set";
                break;
        }
        return enemyName;
    }

}

/// <summary>
/// Data holder filled by MissionsInfo.GetMissonInfo; artefactNum indexes the artefact sprite lists
/// and artefactPart holds the remapped quarter, not the raw index.
/// </summary>
public class MissionInfo {
    public string Name;

    public string ArtefName;
    public string ArtefDescription;
    public int artefactNum;
    public int artefactPart;

    /// <summary>
    /// Both lists are created empty by GetMissonInfo and end up the same length.
    /// </summary>
    public List<int> enemyTypes;
    public List<string> enemyNames;

    public bool bonusDescriptionType;
    public int bonusType;
}
