/*
 * Keeps a particle system moving while the game is paused by advancing it with real elapsed time
 * whenever Time.timeScale is near zero.
 */
using UnityEngine;

public class ParticaleAnimator : MonoBehaviour
 {
 private double lastTime;
 private ParticleSystem particle;
 
 private void Awake()
 {
     particle = GetComponent<ParticleSystem>();
 }
 
 private void Start()
 {
     lastTime = Time.realtimeSinceStartup;
 }
 
 private void Update()
 {
     if (Time.timeScale > 0.001f)
     {
         lastTime = Time.realtimeSinceStartup;
         return;
     }
     float deltaTime = Time.realtimeSinceStartup - (float)lastTime;
     particle.Simulate(deltaTime, true, false);
     lastTime = Time.realtimeSinceStartup;
 }
 }
