-- hot update: the first script
print("main 1.0.0.0")
