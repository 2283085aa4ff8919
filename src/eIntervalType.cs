// 광고 종류 (AdsIntervalManager의 간격 키)
public enum eIntervalType
{
	Full_Resume,
	Full_Resurt,
	R_Video_Gift,
	R_Video_Key
}
