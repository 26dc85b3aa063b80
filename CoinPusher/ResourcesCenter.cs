/*
 * Lazily created singleton that holds sound clips by name and the prize textures. Construction
 * loads one texture per prize type and colour in type-major order, so GetPrizeTexure finds entry
 * type × Config.int_ColOfPrize + colour. Sounds are added by LoadSound, which SoundCenter's
 * constructor calls, and read back by GetSound.
 */
using UnityEngine;
using System.Collections.Generic;	
using System.Collections;

//资源管理中心
public class ResourcesCenter
{
	private ArrayList prizeTex;
	private Dictionary<string, AudioClip> soundDic;

	public ResourcesCenter(){
		soundDic = new Dictionary<string, AudioClip>(); 
		
		LoadPrizeTexture();
	}
	
	//取得单例
	//采用lock解决多线程安全问题
	private static volatile 
			ResourcesCenter instance = null;//因为多线程中可能访问该变量，这个变量的访问不使用lock语句进行互斥,需要声明为volatile
	private static readonly object lockHelper = new object();//若是引用类型，可用静态方法保护，保证线程安全
							//为了实现线程的同步，当代码运行到lock语句块时，会判断当前是否存在其他线
							//程锁住了该锁（去查找堆栈上的引用类型），如果有其他线程锁住了，当前线程会等待，
							//直到拥有该锁的线程释放该锁时退出锁语句块。如果没有其他线程锁住了，
							//当前线程会在该锁对象上加一把锁，同时加一个引用类型指向该对象，在程序运行结束时自动销毁，所以lock是安全的。
	public static ResourcesCenter getInstance() {  
		// Double-checked locking: the lock is only taken while no instance exists. The second
		// check stops two threads that both saw null from each creating an instance.
		if(instance == null){//提高性能，不用每次都锁
			lock(lockHelper){
				if(instance == null){
					instance = new ResourcesCenter();
				}
            }  
        }  
		return instance;   
    }  

	//============================
	//载入声音
	//============================
	public void LoadSound(string name, string filePath){
		AudioClip clip = Resources.Load (filePath) as AudioClip;
		// Add throws on a repeated name; a missing asset stores a null clip.
		soundDic.Add(name, clip);
	}
	
	//============================
	//通过名字取得相应声音资源
	//============================
	public AudioClip GetSound(string name){
		AudioClip clip;
		// Unknown names return null.
		soundDic.TryGetValue (name, out clip);
		return clip;
	}
	
	
	public GameObject LoadWindow(string name){
		return (GameObject)Resources.Load (name);
	}
	
	/////////////////////////////////////////////
	//读取碰触奖品的图片资源
	/////////////////////////////////////////////
	private void LoadPrizeTexture(){

		prizeTex = new ArrayList ();

		for(int i=0; i<Config.int_RowOfPrize; ++i){

			string pathway = "Images/Prize/";
			switch(i){
			case 0:
				pathway += "Dice/";
				break;
			case 1:
				pathway += "Melon/";
				break;
			case 2:
				pathway += "Watch/";
				break;
			case 3:
				pathway += "Shoes/";
				break;
			case 4:
				pathway += "Tide/";
				break;
			case 5:
				pathway += "Phone/";
				break;
			case 6:
				pathway += "Cup/";
				break;
			case 7:
				pathway += "Hat/";
				break;
			case 8:
				pathway += "Gloves/";
				break;
			case 9:
				pathway += "Car/";
				break;
			}
			for(int j=0; j<Config.int_ColOfPrize; ++j){
				PrizeTexture temp_PrizeTex = new PrizeTexture ();
				temp_PrizeTex.typeIndex = i;
				temp_PrizeTex.color = j;
				// For example, type 1 with colour 2 loads "Images/Prize/Melon/2"; types past 9 get
				// no folder name.
				temp_PrizeTex.texture = (Texture)Resources.Load (pathway + j + string.Empty);
				prizeTex.Add (temp_PrizeTex);
			}			
		}
	}
	
	//根据种类 和 颜色 取得相应的图片资源
	public Texture GetPrizeTexure(int typeIndex, int color){
		// With 4 colours, type 2 colour 1 is entry 9. Only the upper bound is checked, so a
		// negative index throws.
		int index = typeIndex * Config.int_ColOfPrize + color;
		if(index >= prizeTex.Count){
			return null;
		}
		return ((PrizeTexture)prizeTex[index]).texture;
	}
	public Texture GetPrizeTexure(int index){
		if(((PrizeTexture)prizeTex[index]).texture == null){
			Debug.Log ("Null");
		}
		return ((PrizeTexture)prizeTex[index]).texture;
	}
	
	/// <summary>
	/// The textures are not reloaded afterwards, since LoadPrizeTexture runs only from the
	/// constructor.
	/// </summary>
	public void ClearAllPrizeTex(){
		for (int i = 0; i < prizeTex.Count; ++i) {
			Resources.UnloadAsset(((PrizeTexture)prizeTex[i]).texture);
		}
		prizeTex.Clear();
	}
}
