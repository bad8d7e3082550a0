/*
 * Before each render, gives shaders this camera's view-to-world matrix with its translation
 * removed, as _ViewToWorld.
 */
using UnityEngine;

[System.Serializable]
[RequireComponent(typeof(Camera))]
public class CubemapLightUpdater : MonoBehaviour
{
 public void OnPreRender()
 {
  Matrix4x4 local2World = camera.cameraToWorldMatrix;
  
  local2World.SetColumn(3, new Vector4(0,0,0,1));
  
  Shader.SetGlobalMatrix("_ViewToWorld", local2World);
 }
}
