/*
 * Lets the user edit the nickname. Open fills the field with the current name, a validator drops
 * listed symbols as they are typed, and OnOK sends a changed name to RankDataManager. The new name
 * is set locally before the request, and the old one is put back if the result is not 1.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text.RegularExpressions;

public class UIPopup_ChangeNickName : UIPopup {

	[SerializeField] InputField inputNickName;
	[SerializeField] Text  alertMsg;

	string nickName;


	void Start()
	{
		this.inputNickName.onValidateInput += delegate (string input, int charIndex, char addedChar) {
			return MyValidate (addedChar); 
		};
	}

	void Update()
	{
		
	}

	char MyValidate(char charToValidate)
	{
		string value = charToValidate.ToString ();
		Regex rgx = new Regex ("[~!@\\#$%^&*\\()\\=+|\\\\/:;?\"<>']");

		// A character that matches the symbol class becomes '\0', which the InputField does not
		// insert.
		if (rgx.IsMatch (value)) {
			charToValidate = '\0';
		} 

		return charToValidate;
	}

	public void Open()
	{
		nickName = Immortal<UserDataManager>.instance.GetNickName ();
		inputNickName.text = nickName;
	}

	public void OnOK()
	{
		// A name that is empty or longer than 14 characters is ignored, and the popup stays open.
		if (inputNickName.text.Length <= 0 || inputNickName.text.Length > 14) {			
			return;
		}

		// An unchanged name closes the popup without sending a request.
		if (string.Compare (nickName, inputNickName.text) != 0) {
			MonoBehaviourSingleton<UIManager> .instance.GetPopup.ShowLoadingUI (true);

            string prevUserKey =  Immortal<UserDataManager>.instance.GetFullUserKey();
            string prevNickName = Immortal<UserDataManager>.instance.GetNickName ();         

           // The new key is read after SetNickName, so the request carries the key from before the
           // change and the key from after it.
           Immortal<UserDataManager>.instance.SetNickName (inputNickName.text);


			MonoBehaviourSingleton<RankDataManager>.instance.RequestChangeNickName (prevUserKey, Immortal<UserDataManager>.instance.GetFullUserKey(), (int result) => {
				MonoBehaviourSingleton<UIManager> .instance.GetPopup.ShowLoadingUI (false);

				if (result == 1) {                   //2016.08.26	변경 성공한 경우에만 받아온 정보 set해줌
                    Immortal<UserDataManager>.instance.UpdateChangeNickName();
                    //랭킹정보가 변경된 정보 Update해줌
                    MonoBehaviourSingleton<UIManager> .instance.GetPopup.UpdateRankMyInfo (prevUserKey);
                    //동네북 닉네임 변경된 아이디로 변경해줌
                    UIMessage msg = new UIMessage();
                    msg.messageID = UIMessageDefine.ChangeNickName;
                    Immortal<UIMessageProcess>.instance.ProcessMessage(msg);
                } else
                {
                    // Any other result puts the previous nickname back locally.
                    Immortal<UserDataManager>.instance.SetNickName(prevNickName);
                }
            });
		} 

		// Closes right after the request is issued, without waiting for its result callback.
		OnClosePopup ();
	}

	public void OnCancel()
	{
		OnClosePopup ();
	}
}
