/*
 * Drives a family selection screen with three flag buttons. Setting stores the layoutCreateFamily
 * parent and hides the buttons, effect and info panel. FamilySeletStart then reveals the buttons
 * one by one and releases isClickLock. Each unlocked MsgClick handler plays a sound and starts a
 * select coroutine. That coroutine loads a CT_HouseInfos row into ID and the labels, swaps the
 * flag texture, starts the flag animation, slides the description in and puts the parent into
 * Select. Cancel reverses this and returns the parent to Notice, and Ok forwards OnClick_SelectOK
 * to the parent's GameObject.
 */
using UnityEngine;
using System.Collections;

using Dorvaria.Japan;

public class matineeCreateFamily : sslControlUnit
{
	public Animator		flag_anim;
	
	public GameObject	flagobject;
	public GameObject	flag_mesh;
	public GameObject	disable;
	public GameObject	flag0_btn, flag1_btn, flag2_btn;
	public GameObject	familyinfo;
	public GameObject	info_effect;
	public GameObject	family_desc;
	TweenPosition		twpFamilyDesc;
	
	AnimatorStateInfo	baseCurrentState;
	
	public UILabel		Name,Desc;
	
	int					ID;
	
	
	AnimatorStateInfo 	currentBaseState;
	
	/// <summary>
	/// Start and end positions of the description slide: from y -251 up to y 86.
	/// </summary>
	Vector3[]			posFamilyDesc = new Vector3[2]{
		new Vector3(0.0f,-251.0f,0.0f),
		new Vector3(0.0f,86.0f,0.0f)
	};
	
	layoutCreateFamily	scriptParent = null;
	
	public Material		material_Ver;
	public Material		material_Che;
	public Material		material_Con;
	
	/// <summary>
	/// Set only by Setting, so Setting must run before MsgClick_Ok is used.
	/// </summary>
	GameObject			_caller = null;
	
	// ボタンのクリック禁止判定
	[HideInInspector]
	public bool			isClickLock;
	
	/// <summary>
	/// Returns the HouseID of the last row loaded by a select coroutine, and 0 after a cancel or
	/// before any choice.
	/// </summary>
	public int GetFamilyID()
	{		return(ID);		}
	
	protected override void Awake()
	{
		base.Awake();
		
		// Clicks start locked only when these listed references are assigned; otherwise the error
		// is logged and isClickLock keeps its default false.
		if((Name != null) && (Desc!= null) &&
			(disable != null) &&
			(flagobject!= null) &&
			(flag_mesh!= null) &&
			(flag0_btn!= null) &&
			(flag1_btn!= null) &&
			(flag2_btn!= null))
		{
			isClickLock = true;
		}
		else
		{
			Debug.LogError("ctrlCreateFamily_Family in not Valid");
		}
	}
	
	/// <summary>
	/// Buttons appear 0.15 s apart, then a further 0.45 s passes, so clicks stay locked until about
	/// 0.75 s after the start.
	/// </summary>
	public IEnumerator FamilySeletStart()
	{
		disable.SetActive(false);
		
		flag0_btn.SetActive(true);
		yield return new WaitForSeconds(0.15f);
		
		flag1_btn.SetActive(true);
		yield return new WaitForSeconds(0.15f);
		
		flag2_btn.SetActive(true);
		yield return new WaitForSeconds(0.45f);
		
		isClickLock = false;
	}
	
	/// <summary>
	/// Must run before any select or cancel coroutine, because it caches twpFamilyDesc and
	/// scriptParent, which they use without null checks.
	/// </summary>
	public void Setting(layoutCreateFamily callerScript,string func)
	{
		scriptParent = callerScript;
		
		_caller = callerScript.gameObject;
		
		flag0_btn.SetActive(false);
		flag1_btn.SetActive(false);
		flag2_btn.SetActive(false);
		info_effect.SetActive(false);
		
		twpFamilyDesc = family_desc.GetComponent<TweenPosition>();
		
		familyinfo.SetActive(false);
	}
	
	public IEnumerator OnClick_VerSelect()
	{
		
		if(CT_HouseInfos.I != null)
		{
			// Rows 1, 2 and 3 back the Ver, Che and Kon choices. If the table or row is missing,
			// ID and both labels keep their previous values.
			CT_HouseInfos.Row record = CT_HouseInfos.I[1];
			
			if(record != null)
			{
				ID = (int)record.HouseID;
				Name.text = record.Copy;
				Desc.text = record.description;
			}
		}
		
		disable.SetActive(true);
		
		flag0_btn.SetActive(false);
		flag1_btn.SetActive(false);
		flag2_btn.SetActive(false);
		
		// Reading renderer.material gives this renderer its own material instance, so the texture
		// swap affects only this flag.
		Renderer renderer = flag_mesh.GetComponent<Renderer>();
		if (renderer != null)
			renderer.material.SetTexture("_MainTex", this.material_Ver.mainTexture);
		
		// start and end are always set as an opposite pair, the reverse of OnClick_SelectCancel,
		// so only one is true at a time.
		flag_anim.SetBool("start", true);
		flag_anim.SetBool("end", false);
		
		// The info panel and effect appear only 0.6 s after the flag animation starts.
		yield return new WaitForSeconds(0.6f);
		
		info_effect.SetActive(true);
		
		familyinfo.SetActive(true);
		
		twpFamilyDesc.from = posFamilyDesc[0];
		twpFamilyDesc.to = posFamilyDesc[1];
		twpFamilyDesc.enabled = true;
		// Restarts the slide from posFamilyDesc[0] even if an earlier selection left the panel at
		// its end position.
		twpFamilyDesc.ResetToBeginning();
		
		scriptParent.SetState(layoutCreateFamily.State.Select);
	}
	
	public IEnumerator OnClick_CheSelect()
	{
		if(CT_HouseInfos.I != null)
		{
			CT_HouseInfos.Row record = CT_HouseInfos.I[2];
			
			if(record != null)
			{
				ID = (int)record.HouseID;
				Name.text = record.Copy;
				Desc.text = record.description;
			}
		}
		
		disable.SetActive(true);
		flag0_btn.SetActive(false);
		flag1_btn.SetActive(false);
		flag2_btn.SetActive(false);
		
		Renderer renderer = flag_mesh.GetComponent<Renderer>();
		if (renderer != null)
			renderer.material.SetTexture("_MainTex", this.material_Che.mainTexture);
		
		flag_anim.SetBool("start", true);
		flag_anim.SetBool("end", false);
		
		yield return new WaitForSeconds(0.6f);
		info_effect.SetActive(true);
		familyinfo.SetActive(true);
		
		twpFamilyDesc.from = posFamilyDesc[0];
		twpFamilyDesc.to = posFamilyDesc[1];
		twpFamilyDesc.enabled = true;
		twpFamilyDesc.ResetToBeginning();
		
		scriptParent.SetState(layoutCreateFamily.State.Select);
	}
	
	public IEnumerator OnClick_KonSelect()
	{
		if(CT_HouseInfos.I != null)
		{
			CT_HouseInfos.Row record = CT_HouseInfos.I[3];
			
			if(record != null)
			{
				ID = (int)record.HouseID;
				Name.text = record.Copy;
				Desc.text = record.description;
			}
		}
		
		disable.SetActive(true);
		
		flag0_btn.SetActive(false);
		flag1_btn.SetActive(false);
		flag2_btn.SetActive(false);
		
		Renderer renderer = flag_mesh.GetComponent<Renderer>();
		if (renderer != null)
			renderer.material.SetTexture("_MainTex", this.material_Con.mainTexture);
		
		flag_anim.SetBool("start", true);
		flag_anim.SetBool("end", false);
		
		yield return new WaitForSeconds(0.6f);
		info_effect.SetActive(true);
		familyinfo.SetActive(true);
		
		twpFamilyDesc.from = posFamilyDesc[0];
		twpFamilyDesc.to = posFamilyDesc[1];
		twpFamilyDesc.enabled = true;
		twpFamilyDesc.ResetToBeginning();
		
		scriptParent.SetState(layoutCreateFamily.State.Select);
	}
	
	public IEnumerator OnClick_SelectCancel()
	{
		// Clearing ID makes GetFamilyID report no choice after a cancel.
		ID = 0;
		
		info_effect.SetActive(false);	
		familyinfo.SetActive(false);
		
		flag_anim.SetBool("end", true);
		flag_anim.SetBool("start", false);
				
		yield return new WaitForSeconds(0.3f);
		
		// Colliders stay off while the buttons reappear 0.15 s apart and come back on only after
		// the last one, so no button can be clicked during the reveal.
		BoxCollider collider = null;
		collider = flag0_btn.gameObject.GetComponent<BoxCollider>();
		collider.enabled = false;
		
		collider = flag1_btn.gameObject.GetComponent<BoxCollider>();
		collider.enabled = false;
		
		collider = flag2_btn.gameObject.GetComponent<BoxCollider>();
		collider.enabled = false;
		
		disable.SetActive(false);
		
		flag0_btn.SetActive(true);
		yield return new WaitForSeconds(0.15f);
		
		flag1_btn.SetActive(true);
		yield return new WaitForSeconds(0.15f);
		
		flag2_btn.SetActive(true);
		yield return new WaitForSeconds(0.15f);
		
		collider = flag0_btn.gameObject.GetComponent<BoxCollider>();
		collider.enabled = true;
		
		collider = flag1_btn.gameObject.GetComponent<BoxCollider>();
		collider.enabled = true;
		
		collider = flag2_btn.gameObject.GetComponent<BoxCollider>();
		collider.enabled = true;
		
		scriptParent.SetState(layoutCreateFamily.State.Notice);
		
		// Clicks unlock about 0.75 s after the cancel begins (0.3 + 3 × 0.15), once the parent is
		// back in Notice.
		isClickLock = false;
	}
	
	public void MsgClick_Che()
	{
		// A locked click starts no selection; it only lets KEY_EVENT input through the input
		// manager again.
		if (!isClickLock)
		{
			sslProcess.I.Sound.Play_Sound(106, null, null);
			StartCoroutine (OnClick_CheSelect ());
		}
		else
		{
			sslProcess.I.GetInput.SetClickAllow(true,sslInputManager.KEY_EVENT);
		}
	}
	
	public void MsgClick_Kon()
	{
		if (!isClickLock)
		{
			sslProcess.I.Sound.Play_Sound(106, null, null);
			StartCoroutine (OnClick_KonSelect ());
		}
		else
		{
			sslProcess.I.GetInput.SetClickAllow(true,sslInputManager.KEY_EVENT);
		}
	}
	
	public void MsgClick_ver()
	{
		if (!isClickLock)
		{
			sslProcess.I.Sound.Play_Sound(106, null, null);
			StartCoroutine (OnClick_VerSelect ());
		}
		else
		{
			sslProcess.I.GetInput.SetClickAllow(true,sslInputManager.KEY_EVENT);
		}
	}
	
	public void MsgClick_Cancel()
	{
		// Cancel ignores isClickLock and re-allows all input at once, while OnClick_SelectCancel
		// keeps running over the next 0.75 s.
		sslProcess.I.Sound.Play_Sound(106, null, null);
		StartCoroutine (OnClick_SelectCancel ());
		
		sslProcess.I.GetInput.SetClickAllowAll();
	}
	
	public void MsgClick_Ok()
	{
		// Not gated by isClickLock.
		_caller.SendMessage("OnClick_SelectOK");
	}
}
