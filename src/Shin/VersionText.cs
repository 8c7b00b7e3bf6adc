/*
 * Writes the build version into the attached Text and rewrites it whenever the connected server
 * type changes. It subscribes to the change event in Start and unsubscribes in OnDestroy.
 */
namespace Shin
{
	using UnityEngine;
	using UnityEngine.UI;

	[RequireComponent(typeof(Text))]
	public class VersionText : MonoBehaviour
	{
        void Start()
        {
            SetText();

            // 서버타입이 바뀔 때 마다 텍스트 변경하기 위해 사용
            PublishOption.ConnectServerTypeChangeCB += ServerTypeUpdateCB;
        }

        // 서버타입 변경이 일어났을 때 텍스트 수정
        void ServerTypeUpdateCB(ConnectServerType _type)
        {
            SetText();
        }

        void SetText()
        {
            // A prod or default server type adds no suffix, and any other type appends its name in
            // brackets. A second line is added when the UseBundle option is off.
            this.GetComponent<Text>().text = "Ver. " + PublishOption.Version + "." + PublishOption.BuildNumber
                + (PublishOption.ConnectedServerType == ConnectServerType.prod || PublishOption.ConnectedServerType == default(ConnectServerType) ? string.Empty : "(" + PublishOption.ConnectedServerType + ")")
                + (PublishOption.IsOption(PublishOption.OptionType.UseBundle) ? string.Empty : "\n( No Bundles ver)");
        }

        void OnDestroy()
        {
            PublishOption.ConnectServerTypeChangeCB -= ServerTypeUpdateCB;
        }
	}
}
