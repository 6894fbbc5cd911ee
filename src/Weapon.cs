using UnityEngine;

// Skeleton: finished under issue 5.
public class Weapon : MonoBehaviour
{
    public class TFireComponent
    {
        public void ClearActiveMuzzle()
        {
        }

        public void SetActiveMuzzle(int index)
        {
        }

        public void ForceAimRotate(Vector3 dir)
        {
        }
    }

    public string WeaponClass = "Gun";
    public float FireRange = 3f;
    public int Damage = 10;
    public float FireInterval = 1f;
    public TFireComponent FireComponent = new TFireComponent();

    public bool IsFiring { get; protected set; }
    public bool IsReloading { get; protected set; }

    public void StartFire() { IsFiring = true; }
    public void StopFire() { IsFiring = false; }
    public void Activate() { }
    public void TryPutdown() { }
    public void PossessedBy(ACharacter owner) { }
    public void UnPossessed() { }
    public void InitializeComponent() { }
    public void ResetComponent() { }
}
