/*
 * Passes Unity's Start, Update and FixedUpdate calls on to the assigned Car.
 */
using UnityEngine;

public class CarSimple : MonoBehaviour
{
    public Car _car;
    #region Monobehaviour Methode
    void Start()
    {
        _car.startCar();
    }

    void Update()
    {
        _car.updateCar();
    }

    void FixedUpdate()
    {
        _car.FixedupdateCar();
    }
    #endregion
}
