/*
 * Keeps one panel per player under this object and lays the panels out by kill count. AddPanel
 * creates a panel for a player. UpdateStats, which PlayerAttackZone calls after each kill, sorts
 * the panels, refreshes each panel's text, then sorts again. SortList copies position, rotation,
 * anchoring and size from the positions slot that matches each panel's rank.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class UILeaderboard : MonoBehaviour {

    public List<UIPlayerPanel> panels;
    public RectTransform[] positions;

    public void AddPanel(GameObject _panelPF, Player player){
        GameObject o = Instantiate(_panelPF, transform.position, Quaternion.identity) as GameObject;
        o.transform.SetParent(transform, false);
        UIPlayerPanel p = o.GetComponent<UIPlayerPanel>();
        p.player = player;
        panels.Add(p);

        UpdateStats();
    }

    public void UpdateStats(){
        SortList();

        for (int i = 0; i < panels.Count; i++) {
            panels[i].UpdateStats();
        }

        SortList();
    }

    private void SortList(){
        if(panels.Count > 1){
            // OrderBy is ascending and stable, so the fewest kills get positions[0] and ties keep
            // their previous order; positions needs at least panels.Count entries.
            panels = panels.OrderBy(o => o.player.stats.kills).ToList();

            for (int i = 0; i < panels.Count; i++) {
                panels[i].gameObject.GetComponent<RectTransform>().localPosition = positions[i].localPosition; 
                panels[i].gameObject.GetComponent<RectTransform>().localRotation = positions[i].localRotation;
                panels[i].gameObject.GetComponent<RectTransform>().anchoredPosition = positions[i].anchoredPosition;
                panels[i].gameObject.GetComponent<RectTransform>().sizeDelta = positions[i].sizeDelta;
            }
        }else{
            // A single panel always takes positions[0].
            panels[0].gameObject.GetComponent<RectTransform>().localPosition = positions[0].localPosition; 
            panels[0].gameObject.GetComponent<RectTransform>().localRotation = positions[0].localRotation;
            panels[0].gameObject.GetComponent<RectTransform>().anchoredPosition = positions[0].anchoredPosition;
            panels[0].gameObject.GetComponent<RectTransform>().sizeDelta = positions[0].sizeDelta;
        }
    }
}
