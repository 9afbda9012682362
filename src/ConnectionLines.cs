/*
 * One connector slot's eight line objects: a single and a double variant for each chip/grid end
 * combination, toggled by BridgeMainGame.
 */
using UnityEngine;

public class ConnectionLines : MonoBehaviour {

    public GameObject chip_chip;
    public GameObject grid_chip;
    public GameObject chip_grid;
    public GameObject grid_grid;

    public GameObject chip_chip_2;
    public GameObject grid_chip_2;
    public GameObject chip_grid_2;
    public GameObject grid_grid_2;
}
