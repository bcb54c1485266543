using UnityEngine;
using System.IO;

public class DataStorage : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	// Metodo para grabar los resultados en PlayerPrefs y UserData.
	public void Save(){
		// File.Create truncates any existing file, so each save replaces the previous data.
		FileStream F1 = File.Create(Application.persistentDataPath + "/ClaimsData.dat");
		FileStream F2 = File.Create(Application.persistentDataPath + "/TimerData.dat");
		Claims C = new Claims();
		Timer T = new Timer();

		C.CurrentClaims = PlayerPrefs.GetInt("Claims",0);
		C.Email = PlayerPrefs.GetString("Email");
		C.UserLogged = PlayerPrefs.GetInt("LoggedUser");

		T.LastTime = PlayerPrefs.GetFloat("lastTime");
		T.LastDay = PlayerPrefs.GetInt("lastDay");

		T.Notif = PlayerPrefs.GetInt("NotifSent",0);

		// The write order must match ReadClaims: UserLogged, then CurrentClaims, then Email.
		WriteClaims(F1,C);
		F1.Close();
		WriteTimer(F2,T);
		F2.Close();
	}

	// Metodo para recuperar los datos guardados, para setearlo en PlayerPrefs y compatibilizar con todo,
		// ya que aunque puedo cargar estos datos son volatiles a reinicio de SO y a borrar datos del usuario.
	public bool Load (){
		// Copies stored values back into PlayerPrefs. It returns true only when the stored
		// UserLogged is nonzero. A missing file resets the prefs to logged out with zero claims.
		if(File.Exists(Application.persistentDataPath + "/ClaimsData.dat")){
			FileStream F = File.Open(Application.persistentDataPath + "/ClaimsData.dat",FileMode.Open);
			Claims C = ReadClaims (F);
			F.Close();
			
			PlayerPrefs.SetInt("LoggedUser",C.UserLogged);
			PlayerPrefs.SetInt("Claims",C.CurrentClaims );
			PlayerPrefs.SetString("Email",C.Email);
			if(C.UserLogged == 0){
				return false;
			}else{
				return true;
			}
		}else{
			PlayerPrefs.SetInt("LoggedUser",0);
			PlayerPrefs.SetInt("Claims",0);
			PlayerPrefs.SetString("Email",string.Empty);
		}
		return false;
		
	}

	static void WriteClaims(Stream s, Claims C){
		BinaryWriter w = new BinaryWriter(s);
		w.Write(C.UserLogged);
		w.Write(C.CurrentClaims);
		// BinaryWriter cannot write a null string, so a null email is stored as empty.
		w.Write(C.Email ?? string.Empty);
		w.Flush();
	}

	static void WriteTimer(Stream s, Timer T){
		BinaryWriter w = new BinaryWriter(s);
		w.Write(T.LastTime);
		w.Write(T.LastDay);
		w.Write(T.Notif);
		w.Flush();
	}

	static Claims ReadClaims(Stream s){
		BinaryReader r = new BinaryReader(s);
		Claims C = new Claims();
		C.UserLogged = r.ReadInt32();
		C.CurrentClaims = r.ReadInt32();
		C.Email = r.ReadString();
		return C;
	}
}

[System.Serializable] 
class Claims{
	
	
	public int UserLogged, CurrentClaims;
	public string Email;
	
}

[System.Serializable] 
class Timer{
	
	public float LastTime;
	public int LastDay;
	public int Notif;
}
