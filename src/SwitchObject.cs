/*
 * Serves as a base for controls that drive every ElevatorController and FanController whose Id
 * equals this id. Awake gathers the matches once. Each FixedUpdate then writes MoveCondition's
 * result to all of them. Subclasses override MoveCondition, and the base version always returns
 * false.
 */
using System.Collections.Generic;
using UnityEngine;

public class SwitchObject : MonoBehaviour
{
    [SerializeField]
    [Tooltip("use for control all elevator with same id")]
    protected string id;

    protected List<ElevatorController> elevators;

    private List<FanController> fans;

    protected virtual void Awake()
    {
        elevators = new List<ElevatorController>();
        // Only objects found here are controlled, since FindObjectsOfType skips inactive objects
        // and the search is never repeated.
        ElevatorController[] elevatorControllers = FindObjectsOfType(typeof(ElevatorController)) as ElevatorController[];
        for (int i = 0; i < elevatorControllers.Length; i++) {
            if (elevatorControllers[i].Id == this.id) {
                elevators.Add(elevatorControllers[i]);
            }
        }

        fans = new List<FanController>();
        FanController[] fanControllers = FindObjectsOfType(typeof(FanController)) as FanController[];
        for (int i = 0; i < fanControllers.Length; i++) {
            if (fanControllers[i].Id == this.id) {
                fans.Add(fanControllers[i]);
            }
        }
    }

    protected virtual void FixedUpdate()
    {
        // Values are written every physics step, not only on change, so this overwrites the flags
        // each step.
        MoveElevator(MoveCondition());
        OnFan(MoveCondition());
    }

    protected virtual bool MoveCondition()
    {
        return false;
    }

    protected virtual void MoveElevator(bool moveToEnd)
    {
        for (int i = 0; i < elevators.Count; i++) {
            elevators[i].MoveToEnd = moveToEnd;
        }
    }

    protected virtual void OnFan(bool isOn)
    {
        for (int i = 0; i < fans.Count; i++) {
            fans[i].IsOn = isOn;
        }
    }
}
