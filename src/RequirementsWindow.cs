/*
 * Lists the requirements for a building, research or ship by cloning a hidden template
 * RequirementPanel into a column of rows. It remembers which kind was shown so the close button
 * can swap GameWindow back to BuildingInfoWindow, ResearchWindow or FleetWindow. Each
 * ShowRequirements call destroys the previous rows first.
 */
using UnityEngine;
using System.Collections.Generic;

public class RequirementsWindow : BaseWindow
{
    public TextMesh titleText;
    public RequirementPanel panel;

    private List<GameObject> current = new List<GameObject>();

    public enum ReturnType { Building, Research, Ship };

    /// <summary>
    /// Set by ShowRequirements; until then it holds Building, the enum's first value, so closing
    /// goes back to BuildingInfoWindow.
    /// </summary>
    private ReturnType type;

    public override void Refresh()
    {
        base.Refresh();

        // The template panel stays hidden; only its clones are shown.
        panel.gameObject.SetActive(false);
    }

    public override void CloseButtonPressed()
    {
        if(type == ReturnType.Building){
        myManager.getWindowOfType<GameWindow>().SwapView<BuildingInfoWindow>("BuildingInfoWindow", delegate(BuildingInfoWindow newWindow)
        {
            
        });
        }
        else if(type == ReturnType.Research){
            myManager.getWindowOfType<GameWindow>().SwapView<ResearchWindow>("ResearchWindow", delegate(ResearchWindow newWindow)
           {
           });
        }
        else if(type == ReturnType.Ship){
            myManager.getWindowOfType<GameWindow>().SwapView<FleetWindow>("FleetWindow", delegate(FleetWindow newWindow)
            {
            });
        }
    }

    public void ShowRequirements(List<Requirement> requirements, string title, ReturnType type)
    {
        this.type = type;

        current.ForEach(delegate(GameObject obj)
        {
            Destroy(obj);
        });
        current.Clear();

        titleText.text = "Requirements for: " + title.Wordify();        

        float positionY = 0.0f;
        
        foreach (Requirement requirement in requirements)
        {
            // never show e required for premium members.            
            if (SpaceClient.planet.IsPremium() && requirement.type == "e")
            {
                continue;
            }
            
            GameObject row = GameObject.Instantiate(panel.gameObject);
            row.SetActive(true);

            RequirementPanel newPanel = row.GetComponent<RequirementPanel>();            

            // Rows of type "e" show only the elite icon, with name, level and button hidden;
            // players without premium see these rows, and premium players skip them in the check
            // above.
            if (requirement.type == "e")
            {
                newPanel.eliteIcon.SetActive(true);
                newPanel.nameText.gameObject.SetActive(false);
                newPanel.levelText.gameObject.SetActive(false);
                newPanel.button.gameObject.SetActive(false);
            }
            else
            {
                // Targets of type "u" show their name alone, and every other type gets a "
                // research" suffix; the level shown is one more than the stored value, so level 4
                // reads Level: 5.
                newPanel.nameText.text = requirement.target.Wordify() + (requirement.type == "u" ? string.Empty : " research");
                newPanel.levelText.text = "Level: " + (requirement.level + 1).ThousandSeperate();
            }

            row.transform.parent = panel.gameObject.transform.parent;
            row.transform.localPosition = panel.gameObject.transform.localPosition + new Vector3(0.0f, positionY, 0.0f);

            newPanel.buildingType = requirement.building;
            newPanel.researchType = requirement.research;

            // Rows stack 3.2 units apart below the template, so the third row sits at -6.4.
            positionY -= 3.2f;
            current.Add(row);
        }
    }
}
