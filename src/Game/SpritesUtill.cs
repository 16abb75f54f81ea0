/*
 * Image extensions that assign sprites from cached sprite atlases or from an image downloaded over
 * HTTP, or swap in a grey material. Each atlas is loaded on the first request for its type and
 * kept in a static dictionary for later calls. URL downloads run as coroutines on
 * GameController.Instance, and the grey material is created once from a shader lookup and then
 * reused.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LanvaTec;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.U2D;
using UnityEngine.UI;
using Object = System.Object;

namespace Game
{
    public static class SpritesUtill
    {
        /// <summary>
        /// Cache of loaded atlases keyed by type; only the Common, Setting, SignIn and Task atlases
        /// are ever added.
        /// </summary>
        private static Dictionary<SpritesType, SpriteAtlas> _spriteAtlas = new Dictionary<SpritesType, SpriteAtlas>(10);

        public static void SetSprite(this Image target, string key,SpritesType type)
        {
            if (!_spriteAtlas.ContainsKey(type))
            {
                switch (type)
                {
                    case SpritesType.CommonAtlas:
                        _spriteAtlas.Add(type, ResMan.LoadSpriteAtlas(G.Address.CommonSpriteAtlas));
                        break;
                    case SpritesType.SettingAtlas:
                        _spriteAtlas.Add(type, ResMan.LoadSpriteAtlas(G.Address.SettingSpriteAtlas));
                        break;
                    case SpritesType.SignInAtlas:
                        _spriteAtlas.Add(type, ResMan.LoadSpriteAtlas(G.Address.SignSpriteAtlas));
                        break;
                    case SpritesType.TaskAtlas:
                        _spriteAtlas.Add(type, ResMan.LoadSpriteAtlas(G.Address.TaskSpriteAtlas));
                        break;
                    default:
                        // No atlas is loaded for the other types, so the sprite stays as it is.
                        return;
                }
            }

            // Reached only when the type is already cached or was just loaded; GetSprite returns
            // the sprite named key from that atlas.
            target.sprite = _spriteAtlas[type].GetSprite(key);
        }

        public static void SetSprite(this Image target, string url)
        {
            GameController.Instance.StartCoroutine(GetUrlSprite(target, url));
        }

        private static IEnumerator GetUrlSprite(Image target, string url)
        {
            //url 获取其他头像
            UnityWebRequest request = new UnityWebRequest(url);
            DownloadHandlerTexture textureHandler = new DownloadHandlerTexture(true);
            request.downloadHandler = textureHandler;
            // The coroutine resumes here once the request finishes, and the sprite is replaced
            // only when isNetworkError is false.
            yield return request.SendWebRequest();
            if (!request.isNetworkError)
            {
                Texture2D texture = textureHandler.texture;
                // The sprite covers the whole texture and has a centred pivot.
                target.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
            }
            request.Dispose();
        }

        private static Material grayMaterial;

        private static Material GetGreyMat()
        {
            if (grayMaterial == null)
            {
                // Find returns null when the shader is not in the build; grayMaterial then stays
                // null and the lookup is retried on the next call.
                var grayShader = Shader.Find("UI/Default Grey");
                if (grayShader != null)
                {
                    grayMaterial = new Material(grayShader);
                }
            }

            return grayMaterial;
        }

        public static void SetUIGray(this Image target)
        {
            target.material = GetGreyMat();
            target.SetMaterialDirty();
        }
    }
}
