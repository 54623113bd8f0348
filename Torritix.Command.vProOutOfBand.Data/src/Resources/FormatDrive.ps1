# Formats a USB drive for a provisioning key.
# Arguments: the drive (for example "E:") and the file system ("fat" or "fat32").
# Answers with the object that Win32_Volume.Format returns; its ReturnValue is 0 on success,
# else one of Format's error codes.
param([string]$Drive, [string]$FileSystem)

$volume = Get-WmiObject -Class Win32_Volume -Filter "DriveLetter = '$Drive'"
if ($volume -eq $null)
{
    # Volume not mounted
    New-Object PSObject -Property @{ ReturnValue = 13 }
}
else
{
    $volume.Format($FileSystem.ToUpper(), $true, 0, "", $false)
}
