-- hot update: a helper script
return {}
