/*
 * Shows a die whose rolled face is chosen by rewriting the texture coordinates of a cube mesh,
 * then plays a roll animation. Start builds a 24-vertex cube from the face tables and hides the
 * object; Roll shows it, remaps the face UVs for the result, waits until the Animator leaves its
 * Roll state, runs the callback and hides the object again.
 */
using UnityEngine;
using System.Collections;
using System;


public class Dice2 : MonoBehaviour
{
    public Animator animator;

    public MeshFilter meshFileter;

    public float scale = 1f;
    
    /// <summary>
    /// Six faces of four corners each, in the order the UV loops fill them; Start multiplies each
    /// corner by scale.
    /// </summary>
    Vector3[] _vertices = new Vector3[]
    {
        new Vector3(-1, -1, -1),
        new Vector3(-1, 1, -1),
        new Vector3(1, 1, -1),
        new Vector3(1, -1, -1),

        new Vector3(-1, 1, -1),
        new Vector3(-1, 1, 1),
        new Vector3(1, 1, 1),
        new Vector3(1, 1, -1),

        new Vector3(1, -1, -1),
        new Vector3(1, 1, -1),
        new Vector3(1, 1, 1),
        new Vector3(1, -1, 1),

        new Vector3(-1, -1, 1),
        new Vector3(-1, 1, 1),
        new Vector3(-1, 1, -1),
        new Vector3(-1, -1, -1),

        new Vector3(-1, -1, 1),
        new Vector3(-1, -1, -1),
        new Vector3(1, -1, -1),
        new Vector3(1, -1, 1),

        new Vector3(1, -1, 1),
        new Vector3(1, 1, 1),
        new Vector3(-1, 1, 1),
        new Vector3(-1, -1, 1),
    };

    /// <summary>
    /// Two triangles for one face, reused for each face with an offset of four; face 2 becomes 8,
    /// 9, 10, 8, 10, 11.
    /// </summary>
    int[] _triangles = new int[] { 0, 1, 2, 0, 2, 3 };

    /// <summary>
    /// Lower-left origin of each of six quarter-size tiles in the texture; a face covers its origin
    /// to origin plus 0.25 on both axes.
    /// </summary>
    Vector2[] _uvs = new Vector2[]
    {
        new Vector2(0.5f, 0.25f),
        new Vector2(0.25f, 0f),
        new Vector2(0.25f, 0.25f),
        new Vector2(0.25f, 0.5f),
        new Vector2(0.25f, 0.75f),
        new Vector2(0f, 0.25f),
    };

    /// <summary>
    /// Six rows of six 1-based indices into _uvs, one row per result and one entry per face;
    /// Roll(1) reads row 0.
    /// </summary>
    int[] _dices = new[]
    {
        5, 2, 4, 3,
        6, 1, 4, 3,

        6, 1, 5, 2,
        6, 1, 5, 2,

        4, 3, 1, 6,
        2, 5, 3, 4,
        
        3, 4, 1, 6,
        2, 5, 2, 5,

        3, 4, 1, 6
    };

    float uvFactor = 0.25f;

    void Start()
    {
        Mesh mesh = meshFileter.mesh;

        // 정점 위치 계산
        Vector3[] vertices = new Vector3[_vertices.Length];

        for (int i = 0; i < _vertices.Length; i++)
        {
            vertices[i] = new Vector3(_vertices[i].x * scale, _vertices[i].y * scale, _vertices[i].z * scale);
           }

        int[] triangles = new int[_triangles.Length * 6];

        for (int i = 0; i < 6; i++)
        {
            for (int j = 0; j < _triangles.Length; j++)
            {
                triangles[i * _triangles.Length + j] = i * 4 + _triangles[j];
            }
        }

        Vector2[] uvs = new Vector2[24];

        for (int i = 0; i < 6; i++)
        {
            uvs[i * 4] = _uvs[i];
            uvs[i * 4 + 1] = _uvs[i] + new Vector2(0, uvFactor);
            uvs[i * 4 + 2] = _uvs[i] + new Vector2(uvFactor, uvFactor);
            uvs[i * 4 + 3] = _uvs[i] + new Vector2(uvFactor, 0);
        }

        mesh.vertices = vertices;
        mesh.triangles = triangles;
        mesh.uv = uvs;

        gameObject.SetActive(false);
    }

    public void Roll(int number, Action endAnimation)
    {
        gameObject.SetActive(true);
        ChangeDice(number - 1);
        StartCoroutine(Roll(endAnimation));
    }

    void ChangeDice(int number)
    {
        Mesh mesh = meshFileter.mesh;
        Vector2[] uvs = new Vector2[24];

        for (var i = 0; i < 6; i++)
        {
            // For number 0, face 0 reads 5, so it uses _uvs[4].
            int vertex = _dices[number * 6 + i] - 1;

            uvs[i * 4] = _uvs[vertex];
            uvs[i * 4 + 1] = _uvs[vertex] + new Vector2(0, uvFactor);
            uvs[i * 4 + 2] = _uvs[vertex] + new Vector2(uvFactor, uvFactor);
            uvs[i * 4 + 3] = _uvs[vertex] + new Vector2(uvFactor, 0);
        }

        mesh.uv = uvs;
    }

    IEnumerator Roll(Action endAnimation)
    {
        animator.Play("Roll");

        AnimatorStateInfo info;

        // The first check waits a frame so Play has taken effect before the state name is tested.
        do
        {
            yield return 0;
            info = animator.GetCurrentAnimatorStateInfo(0);

        } while (info.IsName("Roll"));

        if (endAnimation != null)
            endAnimation();

        gameObject.SetActive(false);
    }
}
