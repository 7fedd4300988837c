using UnityEngine;
using Systems;

public class Donkey : MonoBehaviour
{
    public float speedMod = 0.5f; //Плавность изменения скорости скроллинга по ходу игры
    private Animator _animator; //Объект аниматор

    private void Start()
    {
        _animator = GetComponent<Animator>(); //Получаем доступ к компоненту аниматора
    }

    private void FixedUpdate()
    {
        float speed = GameController.Instance.GetSceneSpeed(); //Получаем текущую скорость скроллинга сцены через GameController
        // Scene speed 4 with speedMod 0.5 sets Speed to 2; "Speed" must match an Animator
        // parameter name.
        _animator.SetFloat("Speed", speed * speedMod); //Устанавливаем параметр для анимации бега (увеличивается пропорционально скорости скроллинга)
    }
}
