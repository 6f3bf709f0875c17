/*
 * On start, replaces each child renderer's shader with a variant whose name adds the suffix "(BG)"
 * when Shader.Find locates one. Otherwise it reassigns the shader found under the renderer's
 * current name.
 */
using UnityEngine;

public class EffectField : MonoBehaviour {

    // Use this for initialization
    void Start () {
        ChangeShader();
	}
	
	void ChangeShader () {
        Renderer[] objs = this.gameObject.GetComponentsInChildren<Renderer>();
        for (int i = 0; i < objs.Length; i++) {
            if (Shader.Find(objs[i].material.shader.name + "(BG)") != null) {
                objs[i].material.shader = Shader.Find(objs[i].material.shader.name + "(BG)");
            } else {
                objs[i].material.shader = Shader.Find(objs[i].material.shader.name);
            }
        }
        
    }
}
